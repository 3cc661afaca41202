namespace CTPUI.ServiceReference1 {
    using System.Runtime.CompilerServices;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WebFunctionsSoapClient : System.ServiceModel.ClientBase<CTPUI.ServiceReference1.WebFunctionsSoap>, CTPUI.ServiceReference1.WebFunctionsSoap {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFunctionsSoapClient() {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFunctionsSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFunctionsSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFunctionsSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebFunctionsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int addIntTest(int a, int b) {
            return base.Channel.addIntTest(a, b);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getLink(string input) {
            return base.Channel.getLink(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getText(string input) {
            return base.Channel.getText(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string setText(string input) {
            return base.Channel.setText(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkNews(string input) {
            return base.Channel.checkNews(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkApp(string input) {
            return base.Channel.checkApp(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkDataInfo(string input) {
            return base.Channel.checkDataInfo(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkPrds(string input) {
            return base.Channel.checkPrds(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkTradeTimes(string input) {
            return base.Channel.checkTradeTimes(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkHolidays(string input) {
            return base.Channel.checkHolidays(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkInstitutions(string input) {
            return base.Channel.checkInstitutions(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string forget(string input) {
            return base.Channel.forget(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string randomize(string input) {
            return base.Channel.randomize(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string search(string input) {
            return base.Channel.search(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string batchFirst(string input) {
            return base.Channel.batchFirst(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string endBatch(string input) {
            return base.Channel.endBatch(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getCSV(string input) {
            return base.Channel.getCSV(input);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string qry(string input) {
            return base.Channel.qry(input);
        }
    }
}
