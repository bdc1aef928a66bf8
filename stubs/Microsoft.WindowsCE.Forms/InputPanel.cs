// Stand-in for the Compact Framework's InputPanel (the on-screen keyboard of a Pocket PC).
// The desktop has no such keyboard, so it only keeps whether it was asked to show.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private bool enabled;

        public InputPanel()
        {
            enabled = false;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }
}
