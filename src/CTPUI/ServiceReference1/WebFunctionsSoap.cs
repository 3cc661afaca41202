namespace CTPUI.ServiceReference1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="ServiceReference1.WebFunctionsSoap")]
    public interface WebFunctionsSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/addIntTest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int addIntTest(int a, int b);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getLink", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getLink(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getText", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getText(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/setText", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string setText(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkNews", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkNews(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkApp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkApp(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkDataInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkDataInfo(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkPrds", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkPrds(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkTradeTimes", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkTradeTimes(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkHolidays", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkHolidays(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/checkInstitutions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string checkInstitutions(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/forget", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string forget(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/randomize", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string randomize(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/search", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string search(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/batchFirst", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string batchFirst(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/endBatch", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string endBatch(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getCSV", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getCSV(string input);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/qry", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string qry(string input);
    }
}
