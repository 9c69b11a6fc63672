using System;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Represents a pair of values of a given type.
    /// </summary>
    /// <typeparam name="TFirst">The type of the first value.</typeparam>
    /// <typeparam name="TSecond">The type of the second value.</typeparam>
    [Serializable]
    public class Pair<TFirst, TSecond>
    {
        /// <summary>
        /// Mutable reference type. Both values can be replaced after construction.
        /// </summary>
        private TFirst m_first;
        private TSecond m_second;

        public TFirst First
        {
            get { return m_first; }
            set { m_first = value; }
        }

        public TSecond Second
        {
            get { return m_second; }
            set { m_second = value; }
        }

		/// <summary>
		/// Copies the two values shallowly, so reference members stay shared. A null pair throws.
		/// </summary>
		public Pair(Pair<TFirst, TSecond> pair)
		{
			m_first = pair.First;
			m_second = pair.Second;
		}

		public Pair(TFirst key, TSecond value)
		{
			m_first = key;
			m_second = value;
		}

    }
}
