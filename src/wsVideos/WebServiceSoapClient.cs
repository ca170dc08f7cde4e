namespace MVVMVideoPlayer_Test.wsVideos {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetVideosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetVideosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MVVMVideoPlayer_Test.wsVideos.ArrayOfString Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((MVVMVideoPlayer_Test.wsVideos.ArrayOfString)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class WebServiceSoapClient : System.ServiceModel.ClientBase<MVVMVideoPlayer_Test.wsVideos.WebServiceSoap>, MVVMVideoPlayer_Test.wsVideos.WebServiceSoap {
        
        /// <summary>
        /// The service is WebService.asmx at the root of the site that the XAP came from.
        /// </summary>
        public WebServiceSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(new System.Uri(System.Windows.Application.Current.Host.Source, "../WebService.asmx"))) {
        }
        
        public event System.EventHandler<GetVideosCompletedEventArgs> GetVideosCompleted;
        
        System.IAsyncResult MVVMVideoPlayer_Test.wsVideos.WebServiceSoap.BeginGetVideos(MVVMVideoPlayer_Test.wsVideos.GetVideosRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetVideos(request, callback, asyncState);
        }
        
        MVVMVideoPlayer_Test.wsVideos.GetVideosResponse MVVMVideoPlayer_Test.wsVideos.WebServiceSoap.EndGetVideos(System.IAsyncResult result) {
            return base.Channel.EndGetVideos(result);
        }
        
        private System.IAsyncResult OnBeginGetVideos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            MVVMVideoPlayer_Test.wsVideos.GetVideosRequest inValue = new MVVMVideoPlayer_Test.wsVideos.GetVideosRequest();
            inValue.Body = new MVVMVideoPlayer_Test.wsVideos.GetVideosRequestBody();
            return ((MVVMVideoPlayer_Test.wsVideos.WebServiceSoap)(this)).BeginGetVideos(inValue, callback, asyncState);
        }
        
        private object[] OnEndGetVideos(System.IAsyncResult result) {
            MVVMVideoPlayer_Test.wsVideos.GetVideosResponse retVal = ((MVVMVideoPlayer_Test.wsVideos.WebServiceSoap)(this)).EndGetVideos(result);
            return new object[] {
                    retVal.Body.GetVideosResult};
        }
        
        private void OnGetVideosCompleted(object state) {
            if ((this.GetVideosCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetVideosCompleted(this, new GetVideosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetVideosAsync() {
            base.InvokeAsync(this.OnBeginGetVideos, null, this.OnEndGetVideos, this.OnGetVideosCompleted, null);
        }
    }
}
