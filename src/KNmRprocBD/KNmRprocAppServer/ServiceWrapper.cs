/*
 * Opens unsecured net.tcp channels for contract T at server:port, on the path named by the type
 * name minus its first character (IKNmRprocWCF gives /KNmRprocWCF).
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string servidor, string puerto)
        {
            string direccion = "net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name.Substring(1);
            this.factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(direccion));
        }

        public T Channel
        {
            // Each read creates a new channel from the same factory; none is cached.
            get { return this.factory.CreateChannel(); }
        }
    }
}
