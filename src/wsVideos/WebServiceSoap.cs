namespace MVVMVideoPlayer_Test.wsVideos {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://videoservice.example/", ConfigurationName="wsVideos.WebServiceSoap")]
    public interface WebServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://videoservice.example/GetVideos", ReplyAction="*")]
        System.IAsyncResult BeginGetVideos(MVVMVideoPlayer_Test.wsVideos.GetVideosRequest request, System.AsyncCallback callback, object asyncState);
        
        MVVMVideoPlayer_Test.wsVideos.GetVideosResponse EndGetVideos(System.IAsyncResult result);
    }
}
