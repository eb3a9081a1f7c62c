// Stand-in for the outside library L2.GeneralFunctionLibrary.Fix: FIX text, tag=value fields
// separated by SOH (\x01).
using System;
using System.Collections.Generic;
using System.Text;

namespace L2.GeneralFunctionLibrary.Fix
{
    /// <summary>
    /// The tags in use; each value is the tag's number on the wire.
    /// </summary>
    public enum FixTag
    {
        Account = 1,
        MsgType = 35,
        SenderCompID = 49,
        SenderSubID = 50,
        Text = 58,
        NoRelsRequested = 146,
        SubscriberDestination = 9001,
        ApplyChangeToChildEntry = 9002,
        NextAvailableOrderId = 9003,
        NextAvailableQuoteId = 9004,
        Tag10075 = 10075,
        Tag10512 = 10512,
        Tag20003 = 20003
    }

    public class FixEntry
    {
        public FixEntry(int tag, string value)
        {
            Tag = tag;
            Value = value;
        }

        public int Tag { get; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The fields of one message, in the order they were first set or read.
    /// </summary>
    public class FixMessage
    {
        public const char Separator = '\x01';

        private readonly List<FixEntry> _entries = new List<FixEntry>();

        public FixMessage()
        {
        }

        /// <summary>
        /// Throws FormatException when a field is not tag=value with a numeric tag.
        /// </summary>
        public FixMessage(string text)
        {
            foreach (string field in text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = field.IndexOf('=');
                int tag;
                if (equals <= 0 || !int.TryParse(field.Substring(0, equals), out tag))
                {
                    throw new FormatException("Not a FIX field: " + field);
                }
                Set(tag, field.Substring(equals + 1));
            }
        }

        public void Set(FixTag tag, string value)
        {
            Set((int)tag, value);
        }

        public bool Exists(FixTag tag)
        {
            return GetEntry(tag) != null;
        }

        public FixEntry GetEntry(FixTag tag)
        {
            return _entries.Find(e => e.Tag == (int)tag);
        }

        public bool TryGet(FixTag tag, ref FixEntry entry)
        {
            entry = GetEntry(tag);
            return entry != null;
        }

        public bool TryGet(FixTag tag, out string value)
        {
            FixEntry entry = GetEntry(tag);
            value = entry?.Value;
            return entry != null;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (FixEntry entry in _entries)
            {
                text.Append(entry.Tag).Append('=').Append(entry.Value).Append(Separator);
            }
            return text.ToString();
        }

        private void Set(int tag, string value)
        {
            FixEntry entry = _entries.Find(e => e.Tag == tag);
            if (entry == null)
            {
                _entries.Add(new FixEntry(tag, value));
            }
            else
            {
                entry.Value = value;
            }
        }
    }
}
