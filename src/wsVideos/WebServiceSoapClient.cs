/*
 * Calls the site's GetVideos operation over WCF and reports the result as an event. GetVideosAsync
 * hands ClientBase.InvokeAsync three steps. OnBeginGetVideos builds the empty request and begins
 * the call on the channel. OnEndGetVideos ends it and puts the name list into a one-item array.
 * OnGetVideosCompleted wraps that array, any error and the cancel flag into
 * GetVideosCompletedEventArgs and raises GetVideosCompleted, whose Result reads the list back from
 * slot 0.
 */
namespace MVVMVideoPlayer_Test.wsVideos {
    
    
    public partial class GetVideosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetVideosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ArrayOfString Result {
            get {
                // This throws before results is read: a TargetInvocationException wrapping the
                // call's error, or an InvalidOperationException when the call was cancelled. On
                // failure, results may therefore be null without harm.
                base.RaiseExceptionIfNecessary();
                // Can still be null when the reply carried no list element.
                return ((ArrayOfString)(this.results[0]));
            }
        }
    }
    
    public partial class WebServiceSoapClient : System.ServiceModel.ClientBase<WebServiceSoap>, WebServiceSoap {
        
        /// <summary>
        /// The service is WebService.asmx at the root of the site that the XAP came from.
        /// </summary>
        public WebServiceSoapClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(new System.Uri(System.Windows.Application.Current.Host.Source, "../WebService.asmx"))) {
        }
        
        public event System.EventHandler<GetVideosCompletedEventArgs> GetVideosCompleted;
        
        /// <summary>
        /// Implemented explicitly, so this Begin/End pair is reached only through the interface, as
        /// the OnBegin and OnEnd steps below do.
        /// </summary>
        System.IAsyncResult WebServiceSoap.BeginGetVideos(GetVideosRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetVideos(request, callback, asyncState);
        }
        
        GetVideosResponse WebServiceSoap.EndGetVideos(System.IAsyncResult result) {
            return base.Channel.EndGetVideos(result);
        }
        
        private System.IAsyncResult OnBeginGetVideos(object[] inValues, System.AsyncCallback callback, object asyncState) {
            GetVideosRequest inValue = new GetVideosRequest();
            inValue.Body = new GetVideosRequestBody();
            return ((WebServiceSoap)(this)).BeginGetVideos(inValue, callback, asyncState);
        }
        
        private object[] OnEndGetVideos(System.IAsyncResult result) {
            GetVideosResponse retVal = ((WebServiceSoap)(this)).EndGetVideos(result);
            // Slot 0 is the one that Result in GetVideosCompletedEventArgs casts back to
            // ArrayOfString.
            return new object[] {
                    retVal.Body.GetVideosResult};
        }
        
        private void OnGetVideosCompleted(object state) {
            // With no subscriber, the result and any error are dropped.
            if ((this.GetVideosCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetVideosCompleted(this, new GetVideosCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetVideosAsync() {
            // The nulls are the input values and the user state. InvokeAsync posts the completion
            // step to the synchronization context current at this call, so a call made on the UI
            // thread raises GetVideosCompleted there.
            base.InvokeAsync(this.OnBeginGetVideos, null, this.OnEndGetVideos, this.OnGetVideosCompleted, null);
        }
    }
}
