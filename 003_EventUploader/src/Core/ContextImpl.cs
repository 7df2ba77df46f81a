using EventUploader.Config;

namespace EventUploader.Core
{
    /// <summary>
    /// Holds the option values and the loaded configurations for a single run.
    /// </summary>
    public class ContextImpl : IContext
    {
        public string EventPoolPath
        {
            get;
            set;
        }
        public int SendRetryCount
        {
            get;
            set;
        }
        public int SendRetryInterval
        {
            get;
            set;
        }
        public string ActionType
        {
            get;
            set;
        }
        public AgentConfig AgentConfig
        {
            get;
            set;
        }
        public UploaderConfig UploaderConfig
        {
            get;
            set;
        }
    }
}
