namespace KactusDiscovery
{
    using System.ServiceModel;

    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string hostAndPort, string serviceName)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + hostAndPort + "/" + serviceName);
            this.Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
