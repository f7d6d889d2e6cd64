namespace ImportarExcel.Licencas {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class wsLicencasSoapPortClient : System.ServiceModel.ClientBase<ImportarExcel.Licencas.wsLicencasSoapPort>, ImportarExcel.Licencas.wsLicencasSoapPort {
        
        public wsLicencasSoapPortClient() {
        }
        
        public wsLicencasSoapPortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public wsLicencasSoapPortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsLicencasSoapPortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public wsLicencasSoapPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERRAZAOSOCIALResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERRAZAOSOCIAL(ImportarExcel.Licencas.LERRAZAOSOCIALRequest request) {
            return base.Channel.LERRAZAOSOCIAL(request);
        }
        
        public string LERRAZAOSOCIAL(string Licencacnpj) {
            ImportarExcel.Licencas.LERRAZAOSOCIALRequest inValue = new ImportarExcel.Licencas.LERRAZAOSOCIALRequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERRAZAOSOCIALResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERRAZAOSOCIAL(inValue);
            return retVal.Razaosocial;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERRAZAOSOCIALResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERRAZAOSOCIALAsync(ImportarExcel.Licencas.LERRAZAOSOCIALRequest request) {
            return base.Channel.LERRAZAOSOCIALAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERRAZAOSOCIALResponse> LERRAZAOSOCIALAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERRAZAOSOCIALRequest inValue = new ImportarExcel.Licencas.LERRAZAOSOCIALRequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERRAZAOSOCIALAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERDATACADASTRAMENTO(ImportarExcel.Licencas.LERDATACADASTRAMENTORequest request) {
            return base.Channel.LERDATACADASTRAMENTO(request);
        }
        
        public string LERDATACADASTRAMENTO(string Licencacnpj) {
            ImportarExcel.Licencas.LERDATACADASTRAMENTORequest inValue = new ImportarExcel.Licencas.LERDATACADASTRAMENTORequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERDATACADASTRAMENTO(inValue);
            return retVal.Datacadastramento;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERDATACADASTRAMENTOAsync(ImportarExcel.Licencas.LERDATACADASTRAMENTORequest request) {
            return base.Channel.LERDATACADASTRAMENTOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse> LERDATACADASTRAMENTOAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERDATACADASTRAMENTORequest inValue = new ImportarExcel.Licencas.LERDATACADASTRAMENTORequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERDATACADASTRAMENTOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERDATAEXPIRACAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERDATAEXPIRACAO(ImportarExcel.Licencas.LERDATAEXPIRACAORequest request) {
            return base.Channel.LERDATAEXPIRACAO(request);
        }
        
        public string LERDATAEXPIRACAO(string Licencacnpj) {
            ImportarExcel.Licencas.LERDATAEXPIRACAORequest inValue = new ImportarExcel.Licencas.LERDATAEXPIRACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERDATAEXPIRACAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERDATAEXPIRACAO(inValue);
            return retVal.Dataexpiracao;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATAEXPIRACAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERDATAEXPIRACAOAsync(ImportarExcel.Licencas.LERDATAEXPIRACAORequest request) {
            return base.Channel.LERDATAEXPIRACAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATAEXPIRACAOResponse> LERDATAEXPIRACAOAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERDATAEXPIRACAORequest inValue = new ImportarExcel.Licencas.LERDATAEXPIRACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERDATAEXPIRACAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERTOLERANCIAResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERTOLERANCIA(ImportarExcel.Licencas.LERTOLERANCIARequest request) {
            return base.Channel.LERTOLERANCIA(request);
        }
        
        public string LERTOLERANCIA(string Licencacnpj) {
            ImportarExcel.Licencas.LERTOLERANCIARequest inValue = new ImportarExcel.Licencas.LERTOLERANCIARequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERTOLERANCIAResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERTOLERANCIA(inValue);
            return retVal.Tolerancia;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOLERANCIAResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERTOLERANCIAAsync(ImportarExcel.Licencas.LERTOLERANCIARequest request) {
            return base.Channel.LERTOLERANCIAAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOLERANCIAResponse> LERTOLERANCIAAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERTOLERANCIARequest inValue = new ImportarExcel.Licencas.LERTOLERANCIARequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERTOLERANCIAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERTOKENResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERTOKEN(ImportarExcel.Licencas.LERTOKENRequest request) {
            return base.Channel.LERTOKEN(request);
        }
        
        public string LERTOKEN(string Licencacnpj) {
            ImportarExcel.Licencas.LERTOKENRequest inValue = new ImportarExcel.Licencas.LERTOKENRequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERTOKENResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERTOKEN(inValue);
            return retVal.Token;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOKENResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERTOKENAsync(ImportarExcel.Licencas.LERTOKENRequest request) {
            return base.Channel.LERTOKENAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOKENResponse> LERTOKENAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERTOKENRequest inValue = new ImportarExcel.Licencas.LERTOKENRequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERTOKENAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERAUTORIZACAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERAUTORIZACAO(ImportarExcel.Licencas.LERAUTORIZACAORequest request) {
            return base.Channel.LERAUTORIZACAO(request);
        }
        
        public string LERAUTORIZACAO(string Licencacnpj) {
            ImportarExcel.Licencas.LERAUTORIZACAORequest inValue = new ImportarExcel.Licencas.LERAUTORIZACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERAUTORIZACAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERAUTORIZACAO(inValue);
            return retVal.Autorizacao;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZACAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERAUTORIZACAOAsync(ImportarExcel.Licencas.LERAUTORIZACAORequest request) {
            return base.Channel.LERAUTORIZACAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZACAOResponse> LERAUTORIZACAOAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERAUTORIZACAORequest inValue = new ImportarExcel.Licencas.LERAUTORIZACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERAUTORIZACAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERAUTORIZADOCRIPTO(ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest request) {
            return base.Channel.LERAUTORIZADOCRIPTO(request);
        }
        
        public string LERAUTORIZADOCRIPTO(string Licencacnpj) {
            ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest inValue = new ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERAUTORIZADOCRIPTO(inValue);
            return retVal.Autorizacaocripto;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERAUTORIZADOCRIPTOAsync(ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest request) {
            return base.Channel.LERAUTORIZADOCRIPTOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse> LERAUTORIZADOCRIPTOAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest inValue = new ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERAUTORIZADOCRIPTOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LEROBSERVACAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LEROBSERVACAO(ImportarExcel.Licencas.LEROBSERVACAORequest request) {
            return base.Channel.LEROBSERVACAO(request);
        }
        
        public string LEROBSERVACAO(string Licencacnpj) {
            ImportarExcel.Licencas.LEROBSERVACAORequest inValue = new ImportarExcel.Licencas.LEROBSERVACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LEROBSERVACAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LEROBSERVACAO(inValue);
            return retVal.Licencaobservacao;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LEROBSERVACAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LEROBSERVACAOAsync(ImportarExcel.Licencas.LEROBSERVACAORequest request) {
            return base.Channel.LEROBSERVACAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LEROBSERVACAOResponse> LEROBSERVACAOAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LEROBSERVACAORequest inValue = new ImportarExcel.Licencas.LEROBSERVACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LEROBSERVACAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERQTDITEMResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERQTDITEM(ImportarExcel.Licencas.LERQTDITEMRequest request) {
            return base.Channel.LERQTDITEM(request);
        }
        
        public short LERQTDITEM(string Licencacnpj) {
            ImportarExcel.Licencas.LERQTDITEMRequest inValue = new ImportarExcel.Licencas.LERQTDITEMRequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERQTDITEMResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERQTDITEM(inValue);
            return retVal.Qtditem;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERQTDITEMResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERQTDITEMAsync(ImportarExcel.Licencas.LERQTDITEMRequest request) {
            return base.Channel.LERQTDITEMAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERQTDITEMResponse> LERQTDITEMAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERQTDITEMRequest inValue = new ImportarExcel.Licencas.LERQTDITEMRequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERQTDITEMAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMDESCRICAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDESCRICAO(ImportarExcel.Licencas.LERITEMDESCRICAORequest request) {
            return base.Channel.LERITEMDESCRICAO(request);
        }
        
        public string LERITEMDESCRICAO(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDESCRICAORequest inValue = new ImportarExcel.Licencas.LERITEMDESCRICAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMDESCRICAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDESCRICAO(inValue);
            return retVal.Itemdescricao;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDESCRICAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDESCRICAOAsync(ImportarExcel.Licencas.LERITEMDESCRICAORequest request) {
            return base.Channel.LERITEMDESCRICAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDESCRICAOResponse> LERITEMDESCRICAOAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDESCRICAORequest inValue = new ImportarExcel.Licencas.LERITEMDESCRICAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDESCRICAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMDATACADASTROResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDATACADASTRO(ImportarExcel.Licencas.LERITEMDATACADASTRORequest request) {
            return base.Channel.LERITEMDATACADASTRO(request);
        }
        
        public string LERITEMDATACADASTRO(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDATACADASTRORequest inValue = new ImportarExcel.Licencas.LERITEMDATACADASTRORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMDATACADASTROResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDATACADASTRO(inValue);
            return retVal.Itemdatacadastro;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATACADASTROResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDATACADASTROAsync(ImportarExcel.Licencas.LERITEMDATACADASTRORequest request) {
            return base.Channel.LERITEMDATACADASTROAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATACADASTROResponse> LERITEMDATACADASTROAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDATACADASTRORequest inValue = new ImportarExcel.Licencas.LERITEMDATACADASTRORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDATACADASTROAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDATAEXPIRACAO(ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest request) {
            return base.Channel.LERITEMDATAEXPIRACAO(request);
        }
        
        public string LERITEMDATAEXPIRACAO(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest inValue = new ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDATAEXPIRACAO(inValue);
            return retVal.Itemdataexpiracao;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMDATAEXPIRACAOAsync(ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest request) {
            return base.Channel.LERITEMDATAEXPIRACAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse> LERITEMDATAEXPIRACAOAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest inValue = new ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMDATAEXPIRACAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMQTDLICENCASResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMQTDLICENCAS(ImportarExcel.Licencas.LERITEMQTDLICENCASRequest request) {
            return base.Channel.LERITEMQTDLICENCAS(request);
        }
        
        public short LERITEMQTDLICENCAS(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMQTDLICENCASRequest inValue = new ImportarExcel.Licencas.LERITEMQTDLICENCASRequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMQTDLICENCASResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMQTDLICENCAS(inValue);
            return retVal.Itemqtdlicencas;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMQTDLICENCASResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMQTDLICENCASAsync(ImportarExcel.Licencas.LERITEMQTDLICENCASRequest request) {
            return base.Channel.LERITEMQTDLICENCASAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMQTDLICENCASResponse> LERITEMQTDLICENCASAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMQTDLICENCASRequest inValue = new ImportarExcel.Licencas.LERITEMQTDLICENCASRequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMQTDLICENCASAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMSTATUSLICENCA(ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest request) {
            return base.Channel.LERITEMSTATUSLICENCA(request);
        }
        
        public short LERITEMSTATUSLICENCA(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest inValue = new ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMSTATUSLICENCA(inValue);
            return retVal.Itemstatuslicenca;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMSTATUSLICENCAAsync(ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest request) {
            return base.Channel.LERITEMSTATUSLICENCAAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse> LERITEMSTATUSLICENCAAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest inValue = new ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMSTATUSLICENCAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERITEMTOKENResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMTOKEN(ImportarExcel.Licencas.LERITEMTOKENRequest request) {
            return base.Channel.LERITEMTOKEN(request);
        }
        
        public string LERITEMTOKEN(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMTOKENRequest inValue = new ImportarExcel.Licencas.LERITEMTOKENRequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            ImportarExcel.Licencas.LERITEMTOKENResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMTOKEN(inValue);
            return retVal.Itemtoken;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMTOKENResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERITEMTOKENAsync(ImportarExcel.Licencas.LERITEMTOKENRequest request) {
            return base.Channel.LERITEMTOKENAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMTOKENResponse> LERITEMTOKENAsync(string Licencacnpj, short Itemid) {
            ImportarExcel.Licencas.LERITEMTOKENRequest inValue = new ImportarExcel.Licencas.LERITEMTOKENRequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Itemid = Itemid;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERITEMTOKENAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.GRAVAROBSERVACAOResponse ImportarExcel.Licencas.wsLicencasSoapPort.GRAVAROBSERVACAO(ImportarExcel.Licencas.GRAVAROBSERVACAORequest request) {
            return base.Channel.GRAVAROBSERVACAO(request);
        }
        
        public short GRAVAROBSERVACAO(string Licencacnpj, string Licencaobservacao) {
            ImportarExcel.Licencas.GRAVAROBSERVACAORequest inValue = new ImportarExcel.Licencas.GRAVAROBSERVACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Licencaobservacao = Licencaobservacao;
            ImportarExcel.Licencas.GRAVAROBSERVACAOResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).GRAVAROBSERVACAO(inValue);
            return retVal.Ret;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.GRAVAROBSERVACAOResponse> ImportarExcel.Licencas.wsLicencasSoapPort.GRAVAROBSERVACAOAsync(ImportarExcel.Licencas.GRAVAROBSERVACAORequest request) {
            return base.Channel.GRAVAROBSERVACAOAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.GRAVAROBSERVACAOResponse> GRAVAROBSERVACAOAsync(string Licencacnpj, string Licencaobservacao) {
            ImportarExcel.Licencas.GRAVAROBSERVACAORequest inValue = new ImportarExcel.Licencas.GRAVAROBSERVACAORequest();
            inValue.Licencacnpj = Licencacnpj;
            inValue.Licencaobservacao = Licencaobservacao;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).GRAVAROBSERVACAOAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportarExcel.Licencas.LERPRODUTOSResponse ImportarExcel.Licencas.wsLicencasSoapPort.LERPRODUTOS(ImportarExcel.Licencas.LERPRODUTOSRequest request) {
            return base.Channel.LERPRODUTOS(request);
        }
        
        public ImportarExcel.Licencas.SDTLicenca LERPRODUTOS(string Licencacnpj) {
            ImportarExcel.Licencas.LERPRODUTOSRequest inValue = new ImportarExcel.Licencas.LERPRODUTOSRequest();
            inValue.Licencacnpj = Licencacnpj;
            ImportarExcel.Licencas.LERPRODUTOSResponse retVal = ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERPRODUTOS(inValue);
            return retVal.Sdtlicenca;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERPRODUTOSResponse> ImportarExcel.Licencas.wsLicencasSoapPort.LERPRODUTOSAsync(ImportarExcel.Licencas.LERPRODUTOSRequest request) {
            return base.Channel.LERPRODUTOSAsync(request);
        }
        
        public System.Threading.Tasks.Task<ImportarExcel.Licencas.LERPRODUTOSResponse> LERPRODUTOSAsync(string Licencacnpj) {
            ImportarExcel.Licencas.LERPRODUTOSRequest inValue = new ImportarExcel.Licencas.LERPRODUTOSRequest();
            inValue.Licencacnpj = Licencacnpj;
            return ((ImportarExcel.Licencas.wsLicencasSoapPort)(this)).LERPRODUTOSAsync(inValue);
        }
    }
}
