using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    ///  Struct that contains and represents bits/bytes (per second)
    /// </summary>
    [Obsolete("The structure is obsolete (avoid using mutable structs), use the class BitRateEx instead")]
    public struct Bitrate : IComparable<Bitrate>, IEquatable<Bitrate>
    {
        /// <summary>
        /// Single backing field in bytes per second; every unit property converts to and from it,
        /// so a value set in one unit reads back in any other.
        /// </summary>
        private float bytes;
        
        /// <summary>
        /// Creates a new instance of Bitrate, the value is in bytes/second by default
        /// </summary>
        /// <param name="Bps">Bytes per second</param>
        public Bitrate(float Bps)
        {
            // The argument is taken as bytes per second, not bits; new Bitrate(1000) reads back as
            // 8000 via bps.
            bytes = Bps;
        }

        /// <summary>
        /// Gets or sets the value in bits per second
        /// </summary>
        public float bps { set { bytes = value / 8; } get { return bytes * 8; } }
        /// <summary>
        /// Gets or sets the value in kilobits per second ( 1 Kb = 1 000 bits )
        /// </summary>
        public float Kbps { set { bytes = value * 125; } get { return bytes / 125; } }
        /// <summary>
        /// Gets or sets the value in kibibits per second ( 1 Kib = 1 024 bits )
        /// </summary>
        public float Kibps { set { bytes = value * 128; } get { return bytes / 128; } }
        /// <summary>
        /// Gets or sets the value in megabits per second ( 1 Mb = 1 000 000 bits )
        /// </summary>
        public float Mbps { set { bytes = value * 1e+5f * 1.25f; } get { return bytes / 1e+5f / 1.25f; } }   
        /// <summary>
        /// Gets or sets the value in mebibits per second ( 1 MiB = 1 048 576 bits )
        /// </summary>
        public float Mibps { set { bytes = value * 1024 * 128; } get { return bytes / 1024 / 128; } }  
        /// <summary>
        /// Gets or sets the value in gigabits per second ( 1 Gb = 1 000 000 000 bits )
        /// </summary>
        public float Gbps { set { bytes = value * 1e+7f * 1.25f * 10; } get { return bytes / 1e+7f / 1.25f / 10; } }      
        /// <summary>
        /// Gets or sets the value in gibibits per second ( 1 Gib = 1 073 741 824 bits )
        /// </summary>
        public float Gibps { set { bytes = value * 1024 * 1024 * 128; } get { return bytes / 1024 / 1024 / 128; } }
            
        /// <summary>
        /// Gets or sets the value in bytes per second ( = B/s )
        /// </summary>
        public float Bps { set { bytes = value; } get { return bytes; } }
        /// <summary>
        /// Gets or sets the value in kilobytes per second ( 1 KB = 1 000 Bytes )
        /// </summary>
        public float KBps { set { bytes = value * 1000; } get { return bytes / 1000; } }
        /// <summary>
        /// Gets or sets the value in kibibytes per second ( 1 KiB = 1 024 Bytes )
        /// </summary>
        public float KiBps { set { bytes = value * 1024; } get { return bytes / 1024; } }
        /// <summary>
        /// Gets or sets the value in megabytes per second ( 1 MB = 1 000 000 Bytes )
        /// </summary>
        public float MBps { set { bytes = value * 1e+6f; } get { return bytes / 1e+6f; } }
        /// <summary>
        /// Gets or sets the value in mebibytes per second ( 1 MiB = 1 048 576 Bytes )
        /// </summary>
        public float MiBps { set { bytes = value * 1024 * 1024; } get { return bytes / 1024 / 1024; } }
        /// <summary>
        /// Gets or sets the value in gigabytes per second ( 1 GB = 1 000 000 000 Bytes )
        /// </summary>
        public float GBps { set { bytes = value * 1e+9f; } get { return bytes / 1e+9f; } }
        /// <summary>
        /// Gets or sets the value in gibibytes per second ( 1 GiB = 1 073 741 824 Bytes )
        /// </summary>
        public float GiBps { set { bytes = value * 1024 * 1024 * 1024; } get { return bytes / 1024 / 1024 / 1024; } }

        /// <summary>
        /// Adds two instances together
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Bitrate operator +(Bitrate a, Bitrate b)
        {
            // Arithmetic works on the byte value, so units never need to match; the result is a
            // new copy, which matters for a mutable struct.
            return new Bitrate(a.bytes + b.bytes);
        }

        /// <summary>
        /// Subtracts one instance from another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Bitrate operator -(Bitrate a, Bitrate b)
        {
            return new Bitrate(a.bytes - b.bytes);
        }

        /// <summary>
        /// Multiplies two instances together
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Bitrate operator *(Bitrate a, Bitrate b)
        {
            // Multiplying two rates gives bytes squared but is still stored as a rate; 10 B/s
            // times 20 B/s reads as 200 B/s.
            return new Bitrate(a.bytes * b.bytes);
        }

        /// <summary>
        /// Divides one instance by another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Bitrate operator /(Bitrate a, Bitrate b)
        {
            // Float division, so dividing by a zero rate gives infinity or NaN instead of
            // throwing.
            return new Bitrate(a.bytes / b.bytes);
        }

        /// <summary>
        /// Determines whether two instances are equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(Bitrate a, Bitrate b)
        {
            // Exact float comparison; two rates reached through different unit conversions can
            // differ in the last bit and compare unequal.
            return a.bytes == b.bytes;
        }

        /// <summary>
        /// Determines whether two instances are not equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(Bitrate a, Bitrate b)
        {
            return a.bytes != b.bytes;
        }

        /// <summary>
        /// Compares this intance with another
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Bitrate other)
        {
            return this.bytes.CompareTo(other.bytes);
        }

        /// <summary>
        /// Determines whether this instance is equal to another instance
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Bitrate other)
        {
            // Unlike ==, float.Equals treats NaN as equal to NaN, so Equals and == disagree for a
            // NaN rate.
            return this.bytes.Equals(other.bytes);            
        }

        /// <summary>
        /// Determines whether this instance is equal to another instance
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return obj is Bitrate && this.bytes.Equals(((Bitrate)obj).bytes);
        }

        /// <summary>
        /// Returns this instances's hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return bytes.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of this instance (2 decimals)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Scales by decimal (1000-based) byte thresholds; 1500 B/s prints as "1.50 KB/s".
            if (float.IsNaN(bytes)) return "0 B/s";
            if (bytes < 1000) return ToString(2, "B");
            if (bytes < 1e6f) return ToString(2, "KB");
            if (bytes < 1e9f) return ToString(2, "MB");
            return ToString(2, "GB");
        }

        /// <summary>
        /// Returns a string representation of this instance using the pecified unit and number of decimals
        /// values of the following units are allowed: b, Kb, Mb, Gb, Kib, Mib, Gib, B, KB, MB, GB, KiB, MiB, GiB
        /// </summary>
        /// <param name="Decimals"></param>
        /// <param name="Unit"></param>
        /// <returns></returns>
        public string ToString(int decimals, string unit)
        {
            // A NaN value is the "not yet measured" state; this overload prints "?" while the
            // parameterless one prints "0 B/s".
            if (float.IsNaN(bytes)) return "?";
            string format = "0";
            // Builds a custom numeric format such as "0.00" for 2 decimals; zero or negative
            // decimals give "0", with no fraction.
            if (decimals > 0) format += ".";
            // The cap is applied after the dot was added, so there are at most 12 fractional
            // digits.
            decimals = Math.Min(decimals, 12);
            for (int i = 0; i < decimals; i++)
                format += "0";

            // Upper-cases all but the last character, so "kib" becomes "KIb" and "mib" becomes
            // "MIb"; the last letter keeps its case because it alone tells bits from bytes. The
            // case labels below must match this normalized form.
            if (unit.Length > 1)
                unit = unit.Substring(0, unit.Length - 1).ToUpper() + unit[unit.Length - 1].ToString();

            switch (unit)
            {
                case "b":
                    return bps.ToString(format) + " bps";
                case "Kb":
                    return Kbps.ToString(format) + " Kbps";
                case "Mb":
                    return Mbps.ToString(format) + " Mbps";
                case "Gb":
                    return Gbps.ToString(format) + " Gbps";
                case "KIb":
                    return Kibps.ToString(format) + " Kibps";
                case "MIb":
                    return Mibps.ToString(format) + " Mibps";
                case "GIb":
                    return Gibps.ToString(format) + " Gibps";
                case "B":
                    return Bps.ToString(format) + " B/s";
                case "KB":
                    return KBps.ToString(format) + " KB/s";
                case "MB":
                    return MBps.ToString(format) + " MB/s";
                case "GB":
                    return GBps.ToString(format) + " GB/s";
                case "KIB":
                    return KiBps.ToString(format) + " KiB/s";
                case "MIB":
                    return MiBps.ToString(format) + " MiB/s";
                case "GIB":
                    return GiBps.ToString(format) + " GiB/s";
            }
            // An unknown unit falls back to automatic decimal byte scaling instead of throwing; a
            // null unit throws on the Length check.
            return ToString();
        }
    }

    /// <summary>
    /// class that contains and represents bits/bytes (per second)
    /// </summary>
    public class BitRateEx : IComparable<BitRateEx>, IEquatable<BitRateEx>
    {
        /// <summary>
        /// Same bytes-per-second storage as the struct, but as a reference type, so a shared
        /// instance can be changed in place through Add, Clear or the setters.
        /// </summary>
        private float bytes;

        /// <summary>
        /// Creates a new instance of BitRateEx, the value is in bytes/second by default
        /// </summary>
        /// <param name="bps"></param>
        public BitRateEx(float bps)
        {
            bytes = bps;
        }


        /// <summary>
        /// Creates a new instance of BitRateEx with a value of zero
        /// </summary>
        public BitRateEx() : this(0)
        {

        }

        /// <summary>
        /// The argument is added as bytes per second despite its name.
        /// </summary>
        public void Add(float bps)
        {
            bytes += bps;
        }

        public void Clear()
        {
            bytes = 0;
        }
        
        /// <summary>
        /// Gets or sets the value in bits per second
        /// </summary>
        public float bps { set { bytes = value / 8; } get { return bytes * 8; } }
        /// <summary>
        /// Gets or sets the value in kilobits per second ( 1 Kb = 1 000 bits )
        /// </summary>
        public float Kbps { set { bytes = value * 125; } get { return bytes / 125; } }
        /// <summary>
        /// Gets or sets the value in kibibits per second ( 1 Kib = 1 024 bits )
        /// </summary>
        public float Kibps { set { bytes = value * 128; } get { return bytes / 128; } }
        /// <summary>
        /// Gets or sets the value in megabits per second ( 1 Mb = 1 000 000 bits )
        /// </summary>
        public float Mbps { set { bytes = value * 1e+5f * 1.25f; } get { return bytes / 1e+5f / 1.25f; }}           
        /// <summary>
        /// Gets or sets the value in mebibits per second ( 1 MiB = 1 048 576 bits )
        /// </summary>
        public float Mibps { set { bytes = value * 1024 * 128; } get { return bytes / 1024 / 128; } }         
        /// <summary>
        /// Gets or sets the value in gigabits per second ( 1 Gb = 1 000 000 000 bits )
        /// </summary>
        public float Gbps { set { bytes = value * 1e+7f * 1.25f * 10; } get { return bytes / 1e+7f / 1.25f / 10; } }   
        /// <summary>
        /// Gets or sets the value in gibibits per second ( 1 Gib = 1 073 741 824 bits )
        /// </summary>
        public float Gibps { set { bytes = value * 1024 * 1024 * 128; } get { return bytes / 1024 / 1024 / 128; } }

        /// <summary>
        /// Gets or sets the value in bytes per second ( = B/s )
        /// </summary>
        public float Bps { set { bytes = value; } get { return bytes; } }
        /// <summary>
        /// Gets or sets the value in kilobytes per second ( 1 KB = 1 000 Bytes )
        /// </summary>
        public float KBps { set { bytes = value * 1000; } get { return bytes / 1000; } }
        /// <summary>
        /// Gets or sets the value in kibibytes per second ( 1 KiB = 1 024 Bytes )
        /// </summary>
        public float KiBps { set { bytes = value * 1024; } get { return bytes / 1024; } }
        /// <summary>
        /// Gets or sets the value in megabytes per second ( 1 MB = 1 000 000 Bytes )
        /// </summary>
        public float MBps { set { bytes = value * 1e+6f; } get { return bytes / 1e+6f; } }
        /// <summary>
        /// Gets or sets the value in mebibytes per second ( 1 MiB = 1 048 576 Bytes )
        /// </summary>
        public float MiBps { set { bytes = value * 1024 * 1024;} get { return bytes / 1024 / 1024; } }
        /// <summary>
        /// Gets or sets the value in gigabytes per second ( 1 GB = 1 000 000 000 Bytes )
        /// </summary>
        public float GBps { set { bytes = value * 1e+9f; } get { return bytes / 1e+9f; } }
        /// <summary>
        /// Gets or sets the value in gibibytes per second ( 1 GiB = 1 073 741 824 Bytes )
        /// </summary>
        public float GiBps { set { bytes = value * 1024 * 1024 * 1024; } get { return bytes / 1024 / 1024 / 1024; } }

        /// <summary>
        /// Adds two instances together
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static BitRateEx operator +(BitRateEx a, BitRateEx b)
        {
            // Operators return new instances and leave both operands unchanged; a null operand
            // throws, because the fields are read directly.
            return new BitRateEx(a.bytes + b.bytes);
        }

        /// <summary>
        /// Subtracts one instance from another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static BitRateEx operator -(BitRateEx a, BitRateEx b)
        {
            return new BitRateEx(a.bytes - b.bytes);
        }

        /// <summary>
        /// Multiplies two instances together
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static BitRateEx operator *(BitRateEx a, BitRateEx b)
        {
            return new BitRateEx(a.bytes * b.bytes);
        }

        /// <summary>
        /// Divides one instance by another
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static BitRateEx operator /(BitRateEx a, BitRateEx b)
        {
            return new BitRateEx(a.bytes / b.bytes);
        }

        /// <summary>
        /// Determines whether two instances are equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(BitRateEx a, BitRateEx b)
        {
            // A null instance compares equal only to another null instance.
            if ((object)a == null || (object)b == null) return (object)a == (object)b;
            return a.bytes == b.bytes;
        }

        /// <summary>
        /// Determines whether two instances are not equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(BitRateEx a, BitRateEx b)
        {
            if ((object)a == null || (object)b == null) return (object)a != (object)b;
            return a.bytes != b.bytes;
        }

        /// <summary>
        /// Compares this intance with another
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(BitRateEx other)
        {
            return this.bytes.CompareTo(other.bytes);
        }

        /// <summary>
        /// Determines whether this instance is equal to another instance
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(BitRateEx other)
        {
            return (object)other != null && this.bytes.Equals(other.bytes);
        }

        /// <summary>
        /// Determines whether this instance is equal to another instance
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return obj is BitRateEx && this.bytes.Equals(((BitRateEx)obj).bytes);
        }

        /// <summary>
        /// Returns this instances's hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return bytes.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of this instance (2 decimals)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (float.IsNaN(bytes)) return "0 B/s";
            if (bytes < 1000) return ToString(2, "B");
            if (bytes < 1e6f) return ToString(2, "KB");
            if (bytes < 1e9f) return ToString(2, "MB");
            return ToString(2, "GB");
        }

        /// <summary>
        /// Returns a string representation of this instance (2 decimals)
        /// </summary>
        /// <returns></returns>
        public string ToString(bool bBits)
        {
            // Thresholds are checked on the value in the chosen family; 1250 B/s is 10000 bits, so
            // with bBits it prints "10.00 Kbps".
            if (float.IsNaN(bytes)) return bBits ? "0 bps" : "0 B/s"; 
            float value = bBits ? bytes * 8 : bytes;
            if (value < 1000) return ToString(2, bBits ? "b" : "B");
            if (value < 1e6f) return ToString(2, bBits ? "Kb" : "KB");
            if (value < 1e9f) return ToString(2, bBits ? "Mb" : "MB");
            return ToString(2, bBits ? "Gb" : "GB");
        }

        /// <summary>
        /// Returns a string representation of this instance using the pecified unit and number of decimals
        /// values of the following units are allowed: b, Kb, Mb, Gb, Kib, Mib, Gib, B, KB, MB, GB, KiB, MiB, GiB
        /// </summary>
        /// <param name="Decimals"></param>
        /// <param name="Unit"></param>
        /// <returns></returns>
        public string ToString(int decimals, string unit)
        {
            if (float.IsNaN(bytes)) return "?";
            string format = "0";
            if (decimals > 0) format += ".";
            decimals = Math.Min(decimals, 12);
            for (int i = 0; i < decimals; i++)
                format += "0";

            // Same normalization as the struct: all but the final letter are upper-cased before
            // matching, for example "Kib" becomes "KIb".
            if (unit.Length > 1)
                unit = unit.Substring(0, unit.Length - 1).ToUpper() + unit[unit.Length - 1].ToString();

            switch (unit)
            {
                case "b":
                    return bps.ToString(format) + " bps";
                case "Kb":
                    return Kbps.ToString(format) + " Kbps";
                case "Mb":
                    return Mbps.ToString(format) + " Mbps";
                case "Gb":
                    return Gbps.ToString(format) + " Gbps";
                case "KIb":
                    return Kibps.ToString(format) + " Kibps";
                case "MIb":
                    return Mibps.ToString(format) + " Mibps";
                case "GIb":
                    return Gibps.ToString(format) + " Gibps";
                case "B":
                    return Bps.ToString(format) + " B/s";
                case "KB":
                    return KBps.ToString(format) + " KB/s";
                case "MB":
                    return MBps.ToString(format) + " MB/s";
                case "GB":
                    return GBps.ToString(format) + " GB/s";
                case "KIB":
                    return KiBps.ToString(format) + " KiB/s";
                case "MIB":
                    return MiBps.ToString(format) + " MiB/s";
                case "GIB":
                    return GiBps.ToString(format) + " GiB/s";
            }
            return ToString();
        }
    }

    /// <summary>
    /// This class can be used to calculate bit rates over a sliding timespan,
    /// data older than the timespan is removed from the calculation
    /// </summary>
    public class BitrateCalculator
    {
        /// <summary>
        /// This one instance is returned from BitrateEx and updated in place, so callers holding it
        /// see later recalculations.
        /// </summary>
        private BitRateEx bitRate = new BitRateEx();
        /// <summary>
        /// One shared, always-running clock for all calculators, so timestamps are monotonic and
        /// comparable regardless of the system clock.
        /// </summary>
        private static Stopwatch Watch;

        /// <summary>
        /// Window length in TimeSpan ticks, which are 100 ns; Stopwatch.Elapsed.Ticks uses the same
        /// unit.
        /// </summary>
        private long span;
        /// <summary>
        /// Set when data changes, so the next read recalculates even if nothing has expired.
        /// </summary>
        private bool added;
        SpinLock spinLock;
        /// <summary>
        /// stamps and bytes are parallel queues; each sample is enqueued and dequeued in both
        /// together, so they must stay the same length.
        /// </summary>
        Queue<long> stamps;
        Queue<float> bytes;

        static BitrateCalculator()
        {
            Watch = Stopwatch.StartNew();
        }

        /// <summary>
        /// Creates a new instance of BitrateCalculator
        /// </summary>
        /// <param name="span">Timespan for which to calculate the bit rate</param>
        public BitrateCalculator(TimeSpan span)
        {            
            this.added = false;
            this.span = span.Ticks;
            // NaN marks that nothing has been calculated yet; it prints as "0 B/s" through
            // ToString().
            bitRate.Bps = float.NaN;
            // SpinLock is a struct, so it must stay a mutable field and never be copied into a
            // local or readonly field, or Enter and Exit would act on different copies.
            this.spinLock = new SpinLock();
            this.bytes = new Queue<float>();
            this.stamps = new Queue<long>();
        }

        /// <summary>
        /// Updates the internal database, this method should only be called 
        /// while the lock is held
        /// </summary>
        /// <param name="calc">if this is true, the bit rate is recalculated</param>
        private void Update(bool calc)
        {
            long timeStamp = Watch.Elapsed.Ticks;
            long limit = timeStamp - span;

            // Drops samples that fell out of the window; any drop forces a recalculation, because
            // the sum changed.
            while (stamps.Count > 0 && stamps.Peek() <= limit)
            {
                stamps.Dequeue();
                bytes.Dequeue();
                calc = true;
            }

            if (calc)
            {
                if (stamps.Count == 0)
                {
                    bitRate.Bps = 0;
                }
                else
                {
                    // With two or more samples the rate covers the oldest sample's time up to now;
                    // with one sample the whole window length is the divisor.
                    if (stamps.Count > 1)
                        limit = stamps.Peek();
                    float tmp = 0;
                    foreach (float f in bytes)
                        tmp += f;
                    // 1e7 converts ticks to seconds; 5000 bytes over 5 000 000 ticks (0.5 s) gives
                    // 10000 B/s. The oldest sample's bytes are included even though they arrived
                    // at the start of the interval.
                    bitRate.Bps = tmp * 1e+7f / (timeStamp - limit);
                }
            }
        }

        /// <summary>
        /// Adds the data of the specefied size
        /// </summary>
        /// <param name="byteSize"></param>
        public void Add(float byteSize)
        {
            bool lockTaken = false;
            try
            {               
                spinLock.Enter(ref lockTaken);

                long timeStamp = Watch.Elapsed.Ticks;
                long limit = timeStamp - span;

                // Expired samples are also pruned on Add, so the queues stay bounded by the window
                // even if the rate is never read.
                while (stamps.Count > 0 && stamps.Peek() <= limit)
                {
                    stamps.Dequeue();
                    bytes.Dequeue();
                }

                stamps.Enqueue(timeStamp);
                bytes.Enqueue(byteSize);
                
                added = true;
            }
            finally
            {
                if (lockTaken)                
                    spinLock.Exit();                
            }
        }

        /// <summary>
        /// Removes all data
        /// </summary>
        public void Reset()
        {
            bool lockTaken = false;
            try
            {
                spinLock.Enter(ref lockTaken);
                
                stamps.Clear();
                bytes.Clear();

                // Marks the result dirty, so the next read sets the rate to 0 instead of returning
                // the old value.
                added = true;
            }
            finally
            {
                if (lockTaken)
                    spinLock.Exit();
            }
        }

        /// <summary>
        /// Gets the bit rate as a Bitrate instance
        /// </summary>
        public BitRateEx BitrateEx
        {
            get
            {
                bool lockTaken = false;
                try
                {
                    spinLock.Enter(ref lockTaken);
                    // Recalculates only after Add or Reset, or when samples expire; otherwise the
                    // cached rate is kept.
                    Update(added);
                    added = false;
                }
                finally
                {
                    if (lockTaken)
                        spinLock.Exit();
                }
                // Returned after the lock is released; it is the same shared mutable instance, so
                // a concurrent read can change it.
                return bitRate;
            }
        }
    }
}
