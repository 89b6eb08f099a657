
/*
 * Holds the device information for the about window, and every field starts as "---" until it is
 * set.
 */
namespace Termostat6.Win.models
{
    public class AboutDevModel
    {

        public AboutDevModel()
        {
            SerName = "---";
            Version = "---";
            CRCPO = "---";
            dataPO = "---";
            CRCMH = "---";
        }

        public string SerName { get; set; }
        public string Version { get; set; }
        public string CRCPO { get; set; }
        public string dataPO { get; set; }
        public string CRCMH { get; set; }

    }

    
}
