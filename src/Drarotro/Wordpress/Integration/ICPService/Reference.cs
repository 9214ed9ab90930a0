/*
 * Declares the WCF data contracts sent to and from the service and a ClientBase proxy whose six
 * operations each hand the request straight to the channel and return the reply. Solicitud carries
 * one order with its Lineas, and Respuesta a result code and error text. The numbered Solicitud
 * and Respuesta classes declare no members, so they go out as empty elements in the contract
 * namespace.
 */
namespace Drarotro.Wordpress.Integration.ICPService
{
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    // The client and data contracts of the ICP logistics web service (WS_I2C/Servicios.svc).

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")]
    public class Solicitud
    {
        /// <summary>
        /// With no Name on DataMember, each property is sent under its own name, so renaming one
        /// changes the element the service receives.
        /// </summary>
        [DataMember] public string IdSolicitud { get; set; }
        [DataMember] public string Login { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string CodEntrega { get; set; }
        [DataMember] public int TipoOrden { get; set; }
        [DataMember] public int TipoPedido { get; set; }
        [DataMember] public int Operacion { get; set; }
        [DataMember] public string SFID { get; set; }
        [DataMember] public string NombreCliente { get; set; }
        [DataMember] public string TelefonoContacto1 { get; set; }
        [DataMember] public string PersonaContacto { get; set; }
        [DataMember] public string DireccionEntrega { get; set; }
        [DataMember] public string CodigoPostal { get; set; }
        [DataMember] public string Poblacion { get; set; }
        [DataMember] public string Provincia { get; set; }
        [DataMember] public string CodigoPais { get; set; }
        [DataMember] public string EMail { get; set; }
        /// <summary>
        /// A DateTime member is always emitted, so one left unset goes out as DateTime.MinValue.
        /// </summary>
        [DataMember] public System.DateTime FechaEntregaConcertada { get; set; }
        [DataMember] public decimal ImporteContrareembolso { get; set; }
        [DataMember] public int ServicioEntrega { get; set; }
        [DataMember] public string CodigoPuntoEntrega { get; set; }
        /// <summary>
        /// A null Lineas is sent as a nil element, not as an empty list.
        /// </summary>
        [DataMember] public Linea[] Lineas { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")]
    public class Linea
    {
        [DataMember] public int NumLinea { get; set; }
        [DataMember] public string Referencia { get; set; }
        [DataMember] public int Cantidad { get; set; }
        /// <summary>
        /// Prices are decimal, so cents are carried exactly rather than through a binary fraction.
        /// </summary>
        [DataMember] public decimal PrecioUnitario { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")]
    public class Respuesta
    {
        [DataMember] public int CodResultado { get; set; }
        [DataMember] public string DescripcionError { get; set; }
    }

    /// <summary>
    /// These contracts have no DataMember, so any content the service returns in them is dropped
    /// when the reply is read.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Solicitud1 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Respuesta1 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Solicitud2 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Respuesta2 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Solicitud3 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Respuesta3 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Solicitud4 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Respuesta4 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Solicitud5 { }
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/WS_I2C")] public class Respuesta5 { }

    /// <summary>
    /// Channel is created by ClientBase from the binding and address given to the constructor; a
    /// SOAP fault from the service surfaces as an exception from these calls, not as a Respuesta.
    /// </summary>
    public class ServiciosClient : ClientBase<IServicios>, IServicios
    {
        /// <summary>
        /// This is the only constructor, so the binding and endpoint must come from the caller
        /// rather than from a config file.
        /// </summary>
        public ServiciosClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public Respuesta GrabarPedido(Solicitud solicitud) { return Channel.GrabarPedido(solicitud); }
        public Respuesta1 GrabarPedidoCompra(Solicitud1 solicitud) { return Channel.GrabarPedidoCompra(solicitud); }
        public Respuesta2 GrabarReferencias(Solicitud2 solicitud) { return Channel.GrabarReferencias(solicitud); }
        public Respuesta3 ConsultaStock(Solicitud3 solicitud) { return Channel.ConsultaStock(solicitud); }
        public Respuesta4 PackReferencias(Solicitud4 solicitud) { return Channel.PackReferencias(solicitud); }
        public Respuesta5 ConsultaEstadosPedido(Solicitud5 solicitud) { return Channel.ConsultaEstadosPedido(solicitud); }
    }
}
