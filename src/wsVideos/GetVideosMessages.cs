/*
 * Describes the SOAP messages of the GetVideos call for WCF. The request is an unwrapped, empty
 * body element named GetVideos. The response body carries the list of names as ArrayOfString. All
 * of them are in the service's namespace.
 */
namespace MVVMVideoPlayer_Test.wsVideos {
    
    
    /// <summary>
    /// Serialized as an element named ArrayOfString, with each name in an element called string.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfString", Namespace="http://videoservice.example/", ItemName="string")]
    public class ArrayOfString : System.Collections.ObjectModel.ObservableCollection<string> {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetVideosRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetVideos", Namespace="http://videoservice.example/", Order=0)]
        public GetVideosRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetVideosRequestBody {
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetVideosResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetVideosResponse", Namespace="http://videoservice.example/", Order=0)]
        public GetVideosResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://videoservice.example/")]
    public partial class GetVideosResponseBody {
        
        /// <summary>
        /// With EmitDefaultValue false, a null list is left out of the message. When a reply has no
        /// such element, the list reads back as null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetVideosResult;
    }
}
