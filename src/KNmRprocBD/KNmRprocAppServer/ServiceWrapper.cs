using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            string direccion = "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1);
            this.factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(direccion));
        }

        public T Channel
        {
            get { return this.factory.CreateChannel(); }
        }
    }
}
