// Stand-in for the application server that hosts the WCF service IKNmRprocWCF (the product's back end,
// which can't be had). Run under Mono: mono KNmRprocWCF.exe PORT. It also meets two faults of Mono's WCF:
// object[] as a known type of every operation, and faults sent with the RelatesTo header the client needs.
using KNmRprocBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;

namespace KNmRprocWCF
{
    public class Programa
    {
        public static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(Servicio), new Uri("net.tcp://127.0.0.1:" + args[0] + "/KNmRprocWCF"));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmRprocWCF), new NetTcpBinding(SecurityMode.None), "");
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorConArreglos(operacion));
            }
            host.Description.Behaviors.Add(new ManejadorErrores());
            host.Open();
            Console.WriteLine("KNmRprocWCF escuchando en " + endpoint.Address.Uri);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public class SerializadorConArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorConArreglos(OperationDescription operacion) : base(operacion)
        {}

        public override System.Runtime.Serialization.XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            List<Type> tipos = new List<Type>(knownTypes);
            tipos.Add(typeof(Object[]));
            return base.CreateSerializer(type, name, ns, tipos);
        }
    }

    public class ManejadorErrores : IServiceBehavior, IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            string mensaje = (error.InnerException != null) ? error.InnerException.Message : error.Message;
            MessageFault falla = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(mensaje));
            fault = Message.CreateMessage(version, falla, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {}

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {}
    }
}
