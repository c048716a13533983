/*
 * Builds WCF clients for the sync SOAP service, picking the binding from the address scheme.
 * CreateWebService checks whether the address starts with "https" and passes that flag to
 * CreateBinding, which returns either a plain HTTP custom binding or an HTTPS one assembled from
 * two BasicHttpBinding configurations. The client is then built on that binding and address. Both
 * bindings use SOAP 1.1 text encoding and a 2,000,000-byte message cap, and creation failures are
 * logged and returned as null rather than thrown.
 */
namespace CyveNex.WebServices
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;

    public static class WebServiceSSLHelper
    {
        public static Binding CreateBindingHttp(string remoteAddress)
        {
            var myBinding = new CustomBinding();

            //Text
            var encoding = new TextMessageEncodingBindingElement()
            {
                MessageVersion = MessageVersion.Soap11,
                WriteEncoding = Encoding.UTF8
            };
            myBinding.Elements.Add(encoding);
            //Http
            var httpBindingElement = new HttpTransportBindingElement
            {
                MaxBufferPoolSize = 2000000L,
                MaxBufferSize = 2000000,  
                MaxReceivedMessageSize = 2000000L,                
                TransferMode = TransferMode.Buffered
                
            };

            // Added after the encoder because a CustomBinding needs its transport as the last
            // element. In buffered mode MaxBufferSize must equal MaxReceivedMessageSize, so change
            // both together; larger messages are rejected.
            myBinding.Elements.Add(httpBindingElement);

            return myBinding;
        }

        public static Binding CreateBindingHttps(string remoteAddress)
        {
            //For the text
            var textBasicBinding = new BasicHttpBinding
            {
                Security =
                {
                    Mode = BasicHttpSecurityMode.Transport,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.Certificate
                    },
                    Message =
                    {
                        ClientCredentialType = BasicHttpMessageCredentialType.Certificate
                    }
                },
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = Encoding.UTF8,
                MaxBufferPoolSize = 2000000L,
                MaxReceivedMessageSize = 2000000L
            };

            // Converting to a CustomBinding exposes its element list so that single elements can
            // be replaced.
            var textBinding = new CustomBinding(textBasicBinding);

            //For the sync
            var syncBasicBinding = new BasicHttpBinding
            {
                Security =
                {
                    Mode = BasicHttpSecurityMode.TransportWithMessageCredential,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.Certificate
                    },
                    Message =
                    {
                        ClientCredentialType = BasicHttpMessageCredentialType.Certificate
                    }
                },
                MaxReceivedMessageSize = 2000000L,
                MaxBufferPoolSize = 2000000L,
                MessageEncoding = WSMessageEncoding.Text
            };

            var syncBinding = new CustomBinding(syncBasicBinding);

            // The last element of each converted binding is its HTTPS transport. The text binding
            // keeps its own encoder but uses the transport taken from the
            // TransportWithMessageCredential configuration.
            textBinding.Elements[textBinding.Elements.Count - 1] = syncBinding.Elements[syncBinding.Elements.Count - 1];
            //Change the message version
            textBinding.Elements.Find<MessageEncodingBindingElement>().MessageVersion = MessageVersion.Soap11;

            return textBinding;
        }

        public static SyncServiceSoapClient CreateWebService(string remoteAddress)
        {
            SyncServiceSoapClient syncServiceSoapClient;

            try
            {
                bool bSsl = false;
                if (remoteAddress.ToLower().StartsWith("https"))
                {
                    bSsl = true;
                }

                syncServiceSoapClient = new SyncServiceSoapClient(CreateBinding(bSsl, remoteAddress), new EndpointAddress(remoteAddress));
            }
            catch (System.Exception ex)
            {
                // Any failure ends up here, including a null address throwing on ToLower or an
                // address that EndpointAddress rejects, so callers must check for null.
                SymeMex.Logger.Error("CreateWebService error", ex);
                return null;
            }

            return syncServiceSoapClient;
        }

        public static System.ServiceModel.Channels.Binding CreateBinding(bool bSsl, string remoteAddress)
        {
            if(bSsl)
            {
                return CreateBindingHttps(remoteAddress);
            }
            else
            {
                return CreateBindingHttp(remoteAddress);
            }
        }
    }
}
