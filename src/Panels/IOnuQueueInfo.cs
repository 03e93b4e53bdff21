/*
 * Describes a queue layout. Links and Ports are both lists of queue sets; OnuPortMapControl reads
 * Links when choosing an upstream link and Ports when choosing a downstream queue set. The
 * read-only members give limits, increments and buffer sizes, and the methods report buffer and
 * queue usage.
 */
namespace SharedControls.Panels
{
    public interface IOnuQueueInfo
    {
        IQueueSetList Links
        {
            get;
            set;
        }

        IQueueSetList Ports
        {
            get;
            set;
        }

        ushort ProductId
        {
            get;
            set;
        }

        uint NumPorts
        {
            get;
            set;
        }
        #region Bits
        uint MaxLinks
        {
            get;
        }

        uint MaxUpQueues
        {
            get;
        }

        uint MaxUpQueuesPerLink
        {
            get;
        }

        uint MaxDownQueues
        {
            get;
        }

        uint MaxDownQueuesPerPort
        {
            get;
        }

        uint MaxUpQueueSize
        {
            get;
        }

        uint MaxDownQueueSize
        {
            get;
        }

        uint UpIncrement
        {
            get;
        }

        uint DownIncrement
        {
            get;
        }

        uint MaxUpBufferSize
        {
            get;
        }

        uint MaxDownBufferSize
        {
            get;
        }

        /// <summary>
        /// Each query comes as a total and, where an overload takes an index, for a single link or
        /// port.
        /// </summary>
        uint GetUpstreamBufferUsed();
        uint GetDownstreamBufferUsed();
        uint GetDownstreamBufferUsed( int port );

        /// <summary>
        /// Remaining and available counts return int where used counts return uint, so they can
        /// carry values below zero.
        /// </summary>
        int GetMaxRemainingUpstreamBuffer();
        int GetMaxRemainingDownstreamBuffer();
        int GetMaxRemainingDownstreamBuffer( int port );

        uint GetUpQueuesUsed();
        uint GetUpQueuesUsed( int link );

        uint GetDownQueuesUsed();
        uint GetDownQueuesUsed( int port );

        int GetUpQueuesAvailable();
        int GetUpQueuesAvailable( int link );

        int GetDownQueuesAvailable();
        int GetDownQueuesAvailable( int port );
        #endregion
    }
}
