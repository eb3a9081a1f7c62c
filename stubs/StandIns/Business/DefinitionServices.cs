// Stand-in for the outside library L2.Business: the exchange and instrument definition downloads
// and the lookups they fill. This stand-in has no definitions to fetch, so each download completes
// as soon as it has started.
using System.Threading;

namespace L2.Business
{
    public delegate void DownloadCompleteDelegate();

    public class ExchangeDefinitionService
    {
        private static ExchangeDefinitionService _instance;
        private DownloadCompleteDelegate _onDownloadComplete;

        public static ExchangeDefinitionService Instance(bool reload)
        {
            if (_instance == null || reload)
            {
                _instance = new ExchangeDefinitionService();
            }
            return _instance;
        }

        public static void DisposeInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// Subscribing starts the download; it completes on a pool thread.
        /// </summary>
        public event DownloadCompleteDelegate OnDownloadComplete
        {
            add
            {
                _onDownloadComplete += value;
                ThreadPool.QueueUserWorkItem(_ => _onDownloadComplete?.Invoke());
            }
            remove
            {
                _onDownloadComplete -= value;
            }
        }
    }

    public class InstrumentDefinitionService
    {
        private static InstrumentDefinitionService _instance;
        private string _user;

        public static InstrumentDefinitionService Instance
        {
            get { return _instance ?? (_instance = new InstrumentDefinitionService()); }
        }

        public static void DisposeInstance()
        {
            _instance = null;
        }

        public event DownloadCompleteDelegate OnDownloadComplete;

        public string Environment { get; set; }

        /// <summary>
        /// Setting the user starts that user's download; it completes on a pool thread.
        /// </summary>
        public string User
        {
            get { return _user; }
            set
            {
                _user = value;
                ThreadPool.QueueUserWorkItem(_ => OnDownloadComplete?.Invoke());
            }
        }
    }

    public static class SegmentLookup
    {
        /// <summary>
        /// The stand-in downloads no segments, so there is no instance to drop.
        /// </summary>
        public static void DisposeInstance()
        {
        }
    }

    public static class SegmentToExchangeLookup
    {
        /// <summary>
        /// The stand-in downloads no exchanges, so there is no instance to drop.
        /// </summary>
        public static void DisposeInstance()
        {
        }
    }
}
