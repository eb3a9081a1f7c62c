using System.Drawing;

namespace Troubleshooter
{
    public delegate void TestResultDelegate(string message);

    /// <summary>
    /// A check that runs off the UI thread, keeps its outcome in Results and draws it.
    /// </summary>
    public interface ITest
    {
        string Results { get; set; }

        void Run();

        void RenderResults(Graphics theGfx, RectangleF theRegion, Font theFont);
    }
}
