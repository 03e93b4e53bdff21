/*
 * Holds the data and buffer arithmetic for field selectors, queues and ports. OnuFieldSelector
 * checks that its layer, dword offset, bit offset and width are in range and that the field stays
 * inside one 32-bit word. OnuQueueInfo keeps upstream queue sizes per link and downstream sizes
 * per port, each byte counted in Increment units. From these it derives bytes, blocks and
 * remaining space using limits keyed on ProductId, which are zero unless ProductIds.Is3713Plus
 * holds; TotalBlocks is the exception and uses the family checks. OnuPort groups a port number,
 * type, product id and field selectors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Utilities;

namespace SharedControls.Panels
{
    public class OnuFieldSelector
    {
        private byte nbRefCnt;
        private byte nbLayerSelect;
        private byte nbDWordOffset;
        private byte nbBitOffset;
        private byte nbBitWidth;
        private string nbFieldName;

        public byte ReferenceCount
        {
            get { return nbRefCnt; }
            set { nbRefCnt = value; }
        }
        public byte LayerSelect
        {
            get { return nbLayerSelect; }
            set { nbLayerSelect = value; }
        }
        public byte DWordOffset
        {
            get { return nbDWordOffset; }
            set { nbDWordOffset = value; }
        }
        public byte BitOffset
        {
            get { return nbBitOffset; }
            set { nbBitOffset = value; }
        }
        public byte BitWidth
        {
            get { return nbBitWidth; }
            set { nbBitWidth = value; }
        }
        public string Name
        {
            get { return nbFieldName; }
            private set { nbFieldName = value; }
        }

        /// <summary>
        /// The default selector is named "Unknown" with every number zero, which IsProper accepts.
        /// </summary>
        public OnuFieldSelector() : this("Unknown", 0, 0, 0, 0, 0)
        {
        }

        public OnuFieldSelector(string name, byte referenceCount, byte layerSelect, byte dwordOffset, byte bitOffset, byte bitWidth)
        {
            Name = name;
            ReferenceCount = referenceCount;
            LayerSelect = layerSelect;
            DWordOffset = dwordOffset;
            BitOffset = bitOffset;
            BitWidth = bitWidth;
        }

        public bool IsProper
        {
            get
            {
                if (LayerSelect < 0 || LayerSelect > 7)
                {
                    return false;
                }
                if (DWordOffset < 0 || DWordOffset > 8)
                {
                    return false;
                }
                if (BitOffset < 0 || BitOffset > 31)
                {
                    return false;
                }
                if (BitWidth < 0 || BitWidth > 32)
                {
                    return false;
                }
                // The start bit is placed 32 − BitOffset − BitWidth into dword DWordOffset. If
                // BitOffset + BitWidth exceeds 32, the range reaches a multiple of 32 after its
                // first bit and the field is rejected. DWordOffset 1, BitOffset 4, BitWidth 8
                // gives bits 52 to 59, which is accepted. BitOffset 30, BitWidth 8 gives bits 26
                // to 33, which crosses 32 and is rejected.
                int startBit = DWordOffset * 32 + (32 - BitOffset - BitWidth);
                for (int i = startBit; i < startBit + BitWidth; i++)
                {
                    if (i != startBit && i % 32 == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }

    public class OnuQueueInfo
    {
        /// <summary>
        /// One inner list per link, each byte being the size of one upstream queue in Increment
        /// units; listPorts holds the same for downstream queues per port.
        /// </summary>
        private List<List<byte>> listLinks;
        private List<List<byte>> listPorts;
        private ushort prodId;
        private uint numPorts = 0;

        public List<List<byte>> Links
        {
            get { return listLinks; }
            set { listLinks = value; }
        }

        public List<List<byte>> Ports
        {
            get { return listPorts; }
            private set { listPorts = value; }
        }

        public ushort ProductId
        {
            get { return prodId; }
            set { prodId = value; }
        }

        public uint NumPorts
        {
            get
            {
                return numPorts;
            }
            set
            {
                // Shrinking drops trailing ports together with their queues, and growing appends
                // empty ports; going from 4 to 2 removes indexes 3 and then 2.
                for (int i = Ports.Count - 1; i >= value; i--)
                {
                    Ports.RemoveAt(i);
                }
                for (var i = Ports.Count; i < value; i++)
                {
                    Ports.Add(new List<byte>());
                }
                numPorts = value;
            }
        }

        public uint MaxLinks
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 8;
                }
                return 0;
            }
        }

        public uint MaxUpQueues
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    // Each link in Links takes one queue from 18, so 3 links leave 15 upstream
                    // queues.
                    return (uint)(18 - Links.Count);
                }
                return 0;
            }
        }

        public uint MaxDownQueues
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 16;
                }
                return 0;
            }
        }

        public uint MaxUpQueueSize
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 238;
                }
                return 0;
            }
        }

        public uint MaxDownQueueSize
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 248;
                }
                return 0;
            }
        }

        public uint BlockSize
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 256;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns 5 when Is3713Family matches, otherwise 6 when Is3714Family matches, otherwise 0;
        /// Is3713Plus is not consulted here.
        /// </summary>
        public uint TotalBlocks
        {
            get
            {
                if (ProductIds.Is3713Family(ProductId))
                {
                    return 5;
                }
                if (ProductIds.Is3714Family(ProductId))
                {
                    return 6;
                }
                return 0;
            }
        }

        public uint MaxBlocksPerPort
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 4;
                }
                return 0;
            }
        }

        public uint UpstreamReserved
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 72;
                }
                return 0;
            }
        }

        public uint DownstreamReserved
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 32;
                }
                return 0;
            }
        }

        public uint Increment
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    return 4;
                }
                return 0;
            }
        }

        /// <summary>
        /// For 848 remaining downstream bytes, 848 / 4 = 212, which is below 248, so the result is
        /// 212.
        /// </summary>
        public byte FloodingQueueSize
        {
            get
            {
                if (ProductIds.Is3713Plus(ProductId))
                {
                    // Remaining downstream bytes divided into Increment units, at most the largest
                    // downstream queue.
                    return (byte)Math.Min(GetMaxRemainingDownstreamBuffer() / Increment, MaxDownQueueSize);
                }
                return 0;
            }
        }

        public OnuQueueInfo() : this(0, 0)
        {
        }

        public OnuQueueInfo(ushort productId, uint numPorts)
        {
            Links = new List<List<byte>>();
            // Ports must exist before NumPorts is assigned, because the setter resizes it.
            Ports = new List<List<byte>>();
            ProductId = productId;
            NumPorts = numPorts;
        }

        /// <summary>
        /// Sums every queue size over all links and converts the total to bytes; queues of 10 and
        /// 20 units with Increment 4 give 120.
        /// </summary>
        public uint GetUpstreamBufferUsed()
        {
            uint used = 0;
            foreach (var link in Links)
            {
                foreach (var channel in link)
                {
                    used += channel;
                }
            }
            return used * Increment;
        }

        public uint GetDownstreamBufferUsed()
        {
            uint used = 0;
            for (ushort i = 0; i < Ports.Count; i++)
            {
                used += GetDownstreamBufferUsed(i);
            }
            return used;
        }

        /// <summary>
        /// A port outside the list returns the total over all ports instead, so -1 gives the sum
        /// for every port.
        /// </summary>
        public uint GetDownstreamBufferUsed(int port)
        {
            if (port < 0 || port >= Ports.Count)
            {
                return GetDownstreamBufferUsed();
            }
            uint used = 0;
            foreach (var channel in Ports[port])
            {
                used += channel;
            }
            return used * Increment;
        }

        /// <summary>
        /// Rounds bytes up to whole blocks and counts at least one: 300 bytes with BlockSize 256
        /// give 2 blocks, and 0 bytes give 1.
        /// </summary>
        public uint GetUpstreamBlocksUsed()
        {
            var blks = Math.Ceiling((decimal)(GetUpstreamBufferUsed()) / (decimal)(BlockSize));
            return (uint)Math.Max(blks, 1);
        }

        public uint GetDownstreamBlocksUsed()
        {
            uint used = 0;
            for (ushort i = 0; i < Ports.Count; i++)
            {
                used += GetDownstreamBlocksUsed(i);
            }
            return used;
        }

        /// <summary>
        /// Only port 0 gets a minimum of one block; other empty ports use none. Queues of 30 and 40
        /// units are 280 bytes, and ceil(280 / 256) gives 2 blocks.
        /// </summary>
        public uint GetDownstreamBlocksUsed(int port)
        {
            if (port < 0 || port >= Ports.Count)
            {
                return GetDownstreamBlocksUsed();
            }
            uint used = 0;
            foreach (var channel in Ports[port])
            {
                used += channel;
            }
            //Client Txq Size is in units of 4 bytes each
            used = (uint)Math.Ceiling((used * Increment) / (decimal)BlockSize);
            if (port == 0 && used == 0)
            {
                used++;
            }
            return used;
        }

        /// <summary>
        /// Upstream room is the blocks downstream leaves, capped at MaxBlocksPerPort, minus bytes
        /// used and UpstreamReserved. With TotalBlocks 5 and 2 downstream blocks, min(3, 4) gives 3
        /// blocks, or 768 bytes; with 200 bytes used, 768 − 200 − 72 = 496 remain.
        /// </summary>
        public int GetMaxRemainingUpstreamBuffer()
        {
            if (!ProductIds.Is3713Plus(ProductId))
            {
                return 0;
            }
            //Figure out how much is left in upstream buffer region
            var up = GetUpstreamBufferUsed();
            var dwnblks = GetDownstreamBlocksUsed();
            var dwnblksmax = Math.Min(TotalBlocks - dwnblks, MaxBlocksPerPort);
            var curMaxUpstreamBuffMax = dwnblksmax * BlockSize;
            return (int)(curMaxUpstreamBuffMax - up - UpstreamReserved);
        }
        /// <summary>
        /// No MaxBlocksPerPort cap applies here. With TotalBlocks 6 and 1 upstream block, 5 × 256 =
        /// 1280 bytes; with 400 bytes used, 1280 − 400 − 32 = 848 remain.
        /// </summary>
        public int GetMaxRemainingDownstreamBuffer()
        {
            if (!ProductIds.Is3713Plus(ProductId))
            {
                return 0;
            }
            //Figure out how much is left in downstream buffer region
            var dwn = GetDownstreamBufferUsed();
            var upblks = GetUpstreamBlocksUsed();
            var dwnblksmax = (TotalBlocks - upblks) * BlockSize;
            return (int)(dwnblksmax - dwn - DownstreamReserved);
        }

        /// <summary>
        /// Subtracts the blocks of upstream and of every other port, caps the rest at
        /// MaxBlocksPerPort, then removes this port's own bytes; DownstreamReserved is charged only
        /// to port 0. With TotalBlocks 5, 1 upstream block and 1 block on other ports, min(3, 4) ×
        /// 256 = 768; port 0 using 100 bytes leaves 768 − 100 − 32 = 636.
        /// </summary>
        public int GetMaxRemainingDownstreamBuffer(int port)
        {
            if (!ProductIds.Is3713Plus(ProductId))
            {
                return 0;
            }
            if (port < 0 || port >= Ports.Count)
            {
                return GetMaxRemainingDownstreamBuffer();
            }
            var dwn = GetDownstreamBufferUsed(port);
            uint dwnblks = 0;
            for (var i = 0; i < Ports.Count; i++)
            {
                if (i != port)
                {
                    dwnblks += GetDownstreamBlocksUsed(i);
                }
            }
            var upblks = GetUpstreamBlocksUsed();
            var dwnblksmax = Math.Min(TotalBlocks - upblks - dwnblks, MaxBlocksPerPort);
            var curMaxDownstreamBuffSize = dwnblksmax * BlockSize;
            return (int)(curMaxDownstreamBuffSize - dwn) - (port == 0 ? (int)DownstreamReserved : 0);
        }

        /// <summary>
        /// Counts queues rather than sizes, one per byte entry across all links.
        /// </summary>
        public uint GetUpQueuesUsed()
        {
            uint val = 0;
            foreach (var link in Links)
            {
                val += (uint)link.Count;
            }
            return val;
        }

        public uint GetDownQueuesUsed()
        {
            uint val = 0;
            foreach (var port in Ports)
            {
                val += (uint)port.Count;
            }
            return val;
        }

        /// <summary>
        /// MaxUpQueues, already reduced by one per link, minus the queues in use; 2 links holding 3
        /// queues in all leave 18 − 2 − 3 = 13.
        /// </summary>
        public uint GetUpQueuesAvailable()
        {
            if (!ProductIds.Is3713Plus(ProductId))
            {
                return 0;
            }
            return MaxUpQueues - GetUpQueuesUsed();
        }

        /// <summary>
        /// 16 minus the queues in use across all ports, so 5 queues leave 11.
        /// </summary>
        public uint GetDownQueuesAvailable()
        {
            if (!ProductIds.Is3713Plus(ProductId))
            {
                return 0;
            }
            return MaxDownQueues - GetDownQueuesUsed();
        }
    }

    public class OnuPort
    {
        private ushort prodId;
        private ushort pnum;
        private OnuPortType ptype;
        private List<OnuFieldSelector> fsel;

        public ushort PortNum
        {
            get { return pnum; }
            set { pnum = value; }
        }

        public OnuPortType Type
        {
            get { return ptype; }
            set { ptype = value; }
        }

        public ushort ProductId
        {
            get { return prodId; }
            set { prodId = value; }
        }

        public List<OnuFieldSelector> Fields
        {
            get { return fsel; }
            set { fsel = value; }
        }

        /// <summary>
        /// The default port is number 0, Type_802_1D and product 0, with a new empty field list so
        /// that Fields starts non-null.
        /// </summary>
        public OnuPort() : this(0, OnuPortType.Type_802_1D, 0, new List<OnuFieldSelector>())
        {
        }

        public OnuPort(ushort port, OnuPortType type, ushort productId, List<OnuFieldSelector> fields)
        {
            PortNum = port;
            Type = type;
            ProductId = productId;
            Fields = fields;
        }
    }
}
