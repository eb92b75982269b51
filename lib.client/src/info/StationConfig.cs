/*
 * Plain data holders marked Serializable: a station's site and id, its user, language and
 * connection choices, and its login screen layout with background and disclaimer URLs per
 * language. No behaviour is attached; width, height and the login and status positions start at
 * -1, while customPort and foreColor start at 0.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

using lib.util;
namespace lib.info
{
	[Serializable]
    public class StationInfo {
        public string site;
        public string stationId;
    }

    [Serializable]
    public class StationConfig {
        public string userId;
        public string language;
        public string customServer;
        public string connection;
        public int customPort = 0;
    }
    [Serializable]
    public class StationAppearance {
        public int width = -1;
        public int height = -1;
        public int login_x = -1;
        public int login_y = -1;
        public int status_x = -1;
        public int status_y = -1;
        public string urlBg_eng;
        public string urlBg_big5;
        public string urlBg_gb;
        public string urlDisclaimer_eng;
        public string urlDisclaimer_big5;
        public string urlDisclaimer_gb;
        public string picFile;
        public int foreColor = 0;
        public bool readOnlySiteStation = false;
        public bool hideSiteStation = false;
        public string titlebar;
    }
}
