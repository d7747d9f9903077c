#pragma warning disable 1591

namespace FenbeVia.ServiceReference {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SyncServiceClient : System.ServiceModel.DuplexClientBase<FenbeVia.ServiceReference.ISyncService>, FenbeVia.ServiceReference.ISyncService {
        
        /// <remarks/>
        public SyncServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        /// <remarks/>
        public SyncServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        /// <remarks/>
        public SyncServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public SyncServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public SyncServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        /// <remarks/>
        public void Initialize(string AppID) {
            base.Channel.Initialize(AppID);
        }
        
        /// <remarks/>
        public void SyncLogin() {
            base.Channel.SyncLogin();
        }
        
        /// <remarks/>
        public void SyncLogout() {
            base.Channel.SyncLogout();
        }
        
        /// <remarks/>
        public void SyncLib(string infoIDs, int sync) {
            base.Channel.SyncLib(infoIDs, sync);
        }
        
        /// <remarks/>
        public void SyncAll52yee(int termSyncRange, int senSyncRange) {
            base.Channel.SyncAll52yee(termSyncRange, senSyncRange);
        }
        
        /// <remarks/>
        public void CloseCallBack(string AppID) {
            base.Channel.CloseCallBack(AppID);
        }
        
        /// <remarks/>
        public void RefreshDelLib(string libId) {
            base.Channel.RefreshDelLib(libId);
        }
        
        /// <remarks/>
        public void RefreshLibDataNum(int libId, int type) {
            base.Channel.RefreshLibDataNum(libId, type);
        }
    }
}
#pragma warning restore 1591
