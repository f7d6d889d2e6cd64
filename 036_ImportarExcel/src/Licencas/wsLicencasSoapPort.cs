#pragma warning disable 1591

namespace ImportarExcel.Licencas {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="GxLicenciamento", ConfigurationName="Licencas.wsLicencasSoapPort")]
    public interface wsLicencasSoapPort {
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERRAZAOSOCIAL", ReplyAction="*")]
        ImportarExcel.Licencas.LERRAZAOSOCIALResponse LERRAZAOSOCIAL(ImportarExcel.Licencas.LERRAZAOSOCIALRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERRAZAOSOCIAL", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERRAZAOSOCIALResponse> LERRAZAOSOCIALAsync(ImportarExcel.Licencas.LERRAZAOSOCIALRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERDATACADASTRAMENTO", ReplyAction="*")]
        ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse LERDATACADASTRAMENTO(ImportarExcel.Licencas.LERDATACADASTRAMENTORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERDATACADASTRAMENTO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATACADASTRAMENTOResponse> LERDATACADASTRAMENTOAsync(ImportarExcel.Licencas.LERDATACADASTRAMENTORequest request);

        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERDATAEXPIRACAO", ReplyAction="*")]
        ImportarExcel.Licencas.LERDATAEXPIRACAOResponse LERDATAEXPIRACAO(ImportarExcel.Licencas.LERDATAEXPIRACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERDATAEXPIRACAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERDATAEXPIRACAOResponse> LERDATAEXPIRACAOAsync(ImportarExcel.Licencas.LERDATAEXPIRACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERTOLERANCIA", ReplyAction="*")]
        ImportarExcel.Licencas.LERTOLERANCIAResponse LERTOLERANCIA(ImportarExcel.Licencas.LERTOLERANCIARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERTOLERANCIA", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOLERANCIAResponse> LERTOLERANCIAAsync(ImportarExcel.Licencas.LERTOLERANCIARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERTOKEN", ReplyAction="*")]
        ImportarExcel.Licencas.LERTOKENResponse LERTOKEN(ImportarExcel.Licencas.LERTOKENRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERTOKEN", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERTOKENResponse> LERTOKENAsync(ImportarExcel.Licencas.LERTOKENRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERAUTORIZACAO", ReplyAction="*")]
        ImportarExcel.Licencas.LERAUTORIZACAOResponse LERAUTORIZACAO(ImportarExcel.Licencas.LERAUTORIZACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERAUTORIZACAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZACAOResponse> LERAUTORIZACAOAsync(ImportarExcel.Licencas.LERAUTORIZACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERAUTORIZADOCRIPTO", ReplyAction="*")]
        ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse LERAUTORIZADOCRIPTO(ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERAUTORIZADOCRIPTO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERAUTORIZADOCRIPTOResponse> LERAUTORIZADOCRIPTOAsync(ImportarExcel.Licencas.LERAUTORIZADOCRIPTORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LEROBSERVACAO", ReplyAction="*")]
        ImportarExcel.Licencas.LEROBSERVACAOResponse LEROBSERVACAO(ImportarExcel.Licencas.LEROBSERVACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LEROBSERVACAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LEROBSERVACAOResponse> LEROBSERVACAOAsync(ImportarExcel.Licencas.LEROBSERVACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERQTDITEM", ReplyAction="*")]
        ImportarExcel.Licencas.LERQTDITEMResponse LERQTDITEM(ImportarExcel.Licencas.LERQTDITEMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERQTDITEM", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERQTDITEMResponse> LERQTDITEMAsync(ImportarExcel.Licencas.LERQTDITEMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDESCRICAO", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMDESCRICAOResponse LERITEMDESCRICAO(ImportarExcel.Licencas.LERITEMDESCRICAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDESCRICAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDESCRICAOResponse> LERITEMDESCRICAOAsync(ImportarExcel.Licencas.LERITEMDESCRICAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDATACADASTRO", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMDATACADASTROResponse LERITEMDATACADASTRO(ImportarExcel.Licencas.LERITEMDATACADASTRORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDATACADASTRO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATACADASTROResponse> LERITEMDATACADASTROAsync(ImportarExcel.Licencas.LERITEMDATACADASTRORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDATAEXPIRACAO", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse LERITEMDATAEXPIRACAO(ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMDATAEXPIRACAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMDATAEXPIRACAOResponse> LERITEMDATAEXPIRACAOAsync(ImportarExcel.Licencas.LERITEMDATAEXPIRACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMQTDLICENCAS", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMQTDLICENCASResponse LERITEMQTDLICENCAS(ImportarExcel.Licencas.LERITEMQTDLICENCASRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMQTDLICENCAS", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMQTDLICENCASResponse> LERITEMQTDLICENCASAsync(ImportarExcel.Licencas.LERITEMQTDLICENCASRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMSTATUSLICENCA", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse LERITEMSTATUSLICENCA(ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMSTATUSLICENCA", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMSTATUSLICENCAResponse> LERITEMSTATUSLICENCAAsync(ImportarExcel.Licencas.LERITEMSTATUSLICENCARequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMTOKEN", ReplyAction="*")]
        ImportarExcel.Licencas.LERITEMTOKENResponse LERITEMTOKEN(ImportarExcel.Licencas.LERITEMTOKENRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERITEMTOKEN", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERITEMTOKENResponse> LERITEMTOKENAsync(ImportarExcel.Licencas.LERITEMTOKENRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.GRAVAROBSERVACAO", ReplyAction="*")]
        ImportarExcel.Licencas.GRAVAROBSERVACAOResponse GRAVAROBSERVACAO(ImportarExcel.Licencas.GRAVAROBSERVACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.GRAVAROBSERVACAO", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.GRAVAROBSERVACAOResponse> GRAVAROBSERVACAOAsync(ImportarExcel.Licencas.GRAVAROBSERVACAORequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERPRODUTOS", ReplyAction="*")]
        ImportarExcel.Licencas.LERPRODUTOSResponse LERPRODUTOS(ImportarExcel.Licencas.LERPRODUTOSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="GxLicenciamentoaction/AWSLICENCAS.LERPRODUTOS", ReplyAction="*")]
        System.Threading.Tasks.Task<ImportarExcel.Licencas.LERPRODUTOSResponse> LERPRODUTOSAsync(ImportarExcel.Licencas.LERPRODUTOSRequest request);
    }
}

#pragma warning restore 1591
