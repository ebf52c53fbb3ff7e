namespace Seagull.BtSystem.Client
{
    /// <summary>The System Database a host hands to the viewer's plug-ins: how to reach it.</summary>
    public class ServerStatelessConnection
    {
        public ServerStatelessConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>ADO.NET connection string of the System Database.</summary>
        public string ConnectionString { get; private set; }
    }
}
