// Message contracts of the licence web service, in the form the client generator writes them.
namespace ImportarExcel.Licencas {

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERRAZAOSOCIAL", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERRAZAOSOCIALRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERRAZAOSOCIALResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERRAZAOSOCIALResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Razaosocial;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERDATACADASTRAMENTO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERDATACADASTRAMENTORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERDATACADASTRAMENTOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERDATACADASTRAMENTOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Datacadastramento;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERDATAEXPIRACAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERDATAEXPIRACAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERDATAEXPIRACAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERDATAEXPIRACAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Dataexpiracao;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERTOLERANCIA", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERTOLERANCIARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERTOLERANCIAResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERTOLERANCIAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Tolerancia;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERTOKEN", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERTOKENRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERTOKENResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERTOKENResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Token;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERAUTORIZACAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERAUTORIZACAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERAUTORIZACAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERAUTORIZACAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Autorizacao;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERAUTORIZADOCRIPTO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERAUTORIZADOCRIPTORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERAUTORIZADOCRIPTOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERAUTORIZADOCRIPTOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Autorizacaocripto;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LEROBSERVACAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LEROBSERVACAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LEROBSERVACAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LEROBSERVACAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencaobservacao;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERQTDITEM", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERQTDITEMRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERQTDITEMResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERQTDITEMResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public short Qtditem;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDESCRICAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDESCRICAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDESCRICAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDESCRICAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Itemdescricao;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDATACADASTRO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDATACADASTRORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDATACADASTROResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDATACADASTROResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Itemdatacadastro;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDATAEXPIRACAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDATAEXPIRACAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMDATAEXPIRACAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMDATAEXPIRACAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Itemdataexpiracao;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMQTDLICENCAS", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMQTDLICENCASRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMQTDLICENCASResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMQTDLICENCASResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public short Itemqtdlicencas;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMSTATUSLICENCA", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMSTATUSLICENCARequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMSTATUSLICENCAResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMSTATUSLICENCAResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public short Itemstatuslicenca;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMTOKEN", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMTOKENRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public short Itemid;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERITEMTOKENResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERITEMTOKENResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Itemtoken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.GRAVAROBSERVACAO", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class GRAVAROBSERVACAORequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=1)]
        public string Licencaobservacao;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.GRAVAROBSERVACAOResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class GRAVAROBSERVACAOResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public short Ret;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERPRODUTOS", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERPRODUTOSRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public string Licencacnpj;

    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WSLICENCAS.LERPRODUTOSResponse", WrapperNamespace="GxLicenciamento", IsWrapped=true)]
    public partial class LERPRODUTOSResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="GxLicenciamento", Order=0)]
        public SDTLicenca Sdtlicenca;
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="SDTLicenca", Namespace="GxLicenciamento")]
    public partial class SDTLicenca {
    }
}
