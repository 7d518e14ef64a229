// Stand-in for the RateBox rating-dialog plug-in: the dialog is the host's, so its texts are
// written to the log.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBox
    {
        private static RateBox instance;

        public static RateBox Instance
        {
            get { return instance ?? (instance = new RateBox()); }
        }

        public void Show(string title, string message, string rateButton, string laterButton, string neverButton)
        {
            Debug.Log("RateBox: " + title + " | " + message + " | " + rateButton + " | " + laterButton + " | " + neverButton);
        }
    }
}
