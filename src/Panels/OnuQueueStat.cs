/*
 * One member per statistic, named after the limit properties and query methods of IOnuQueueInfo.
 * The PerPort and PerLink members line up with the overloads that take a port or link index.
 * Values run from UserPortCount at zero.
 */
namespace SharedControls.Panels
{
    public enum OnuQueueStat
    {
        UserPortCount,
        MaxLinks,
        MaxUpQueues,
        MaxUpQueuesPerLink,
        MaxDownQueues,
        MaxDownQueuesPerPort,
        UpIncrement,
        DownIncrement,
        MaxUpBufferSize,
        MaxDownBufferSize,
        UpstreamBufferUsed,
        DownstreamBufferUsed,
        DownstreamBufferUsedPerPort,
        MaxRemainingUpstreamBuffer,
        MaxRemainingDownstreamBuffer,
        MaxRemainingDownstreamBufferPerPort,
        UpQueuesUsed,
        UpQueuesUsedPerLink,
        DownQueuesUsed,
        DownQueuesUsedPerPort,
        UpQueuesAvailable,
        UpQueuesAvailablePerLink,
        DownQueuesAvailable,
        DownQueuesAvailablePerPort,
    }
}
