namespace Drarotro.Wordpress.Integration.ICPService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ICPService.IServicios")]
    public interface IServicios {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/GrabarPedido", ReplyAction="http://tempuri.org/IServicios/GrabarPedidoResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta GrabarPedido(Drarotro.Wordpress.Integration.ICPService.Solicitud solicitud);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/GrabarPedidoCompra", ReplyAction="http://tempuri.org/IServicios/GrabarPedidoCompraResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta1 GrabarPedidoCompra(Drarotro.Wordpress.Integration.ICPService.Solicitud1 solicitud);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/GrabarReferencias", ReplyAction="http://tempuri.org/IServicios/GrabarReferenciasResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta2 GrabarReferencias(Drarotro.Wordpress.Integration.ICPService.Solicitud2 solicitud);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/ConsultaStock", ReplyAction="http://tempuri.org/IServicios/ConsultaStockResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta3 ConsultaStock(Drarotro.Wordpress.Integration.ICPService.Solicitud3 solicitud);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/PackReferencias", ReplyAction="http://tempuri.org/IServicios/PackReferenciasResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta4 PackReferencias(Drarotro.Wordpress.Integration.ICPService.Solicitud4 solicitud);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServicios/ConsultaEstadosPedido", ReplyAction="http://tempuri.org/IServicios/ConsultaEstadosPedidoResponse")]
        Drarotro.Wordpress.Integration.ICPService.Respuesta5 ConsultaEstadosPedido(Drarotro.Wordpress.Integration.ICPService.Solicitud5 solicitud);
    }
}
