using System;

namespace lib.info
{
    /// <summary>
    /// one connection of ClientConfig.xml: server, port (HostInfo), remoting channel, connect mode
    /// and whether the "Custom Server..." entry is offered
    /// </summary>
    [Serializable]
    public class ClientConnectionInfo : HostInfo
    {
        public string channel;
        public string connectMode;
        public string loginHost;
        public bool showCustomServer = true;
    }
}
