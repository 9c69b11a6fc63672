namespace qualelia.CaptureCAM.HMI.PDA
{
    /// <summary>
    /// Counters of one handheld connection; two stats are equal when they describe the same
    /// connection (address and port).
    /// </summary>
    public class PdaConnStats
    {
        public string Address { get; set; }
        public int PortNr { get; set; }
        public int SamplePeriod { get; set; }
        public long SentPackets { get; set; }
        public long DroppedPackets { get; set; }

        public void CopyFrom(PdaConnStats other)
        {
            Address = other.Address;
            PortNr = other.PortNr;
            SamplePeriod = other.SamplePeriod;
            SentPackets = other.SentPackets;
            DroppedPackets = other.DroppedPackets;
        }

        public override bool Equals(object obj)
        {
            PdaConnStats other = obj as PdaConnStats;
            return other != null && other.Address == Address && other.PortNr == PortNr;
        }

        public override int GetHashCode()
        {
            return (Address ?? string.Empty).GetHashCode() ^ PortNr;
        }
    }
}
