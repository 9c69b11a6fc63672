using System;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Class to retrieve names from a resource for enum values
    /// </summary>
    /// <typeparam name="E">Enum type</typeparam>
    public class EnumNameRetriever<E> where E : Enum
    {
        /// <summary>
        /// values and names are parallel arrays in Enum.GetValues order and always have equal
        /// length.
        /// </summary>
        private readonly E[] values;
        private readonly string[] names;

        /// <summary>
        /// Creates an instance of this class.
        /// The string which is sent in as an argument must be in the form of
        /// 'Item0;item1;item2;item3'.
        /// The amount of elements in the string must equal the amount of possibilities in the enum.
        /// </summary>
        /// <param name="resourceStringToSplit"></param>
        public EnumNameRetriever(string resourceStringToSplit)
        {
            values = (E[])Enum.GetValues(typeof(E)) ;
            // A null string throws. A trailing ';' adds an extra empty element, so "A;B;C;" counts
            // four.
            names = resourceStringToSplit.Split(';');
            // On a count mismatch every name becomes "" instead of throwing. For example, three
            // enum values with "A;B" gives three empty names.
            if ( names.Length != values.Length )
            {
                names = new string[values.Length];
                for (int i = 0; i < values.Length; ++i)
                {
                    names[i] = "";
                }
            }
        }
        /// <summary>
        /// Returns the name of the given enum value
        /// </summary>
        /// <param name="enumValue">Enum value to get the name for</param>
        /// <returns>name of the enum value</returns>
        public string GetName(E enumValue)
        {
            // find the corresponding index in values
            int index = -1;
            // Linear search. The first entry equal to enumValue wins.
            for (int i = 0; i < values.Length; ++i)
            {
                if (values[i].Equals(enumValue))
                {
                    index = i;
                    break;
                }
            }
            // A value the enum does not define, such as a cast integer, gives an empty string.
            if (index >= 0 && index < names.Length)
            {
                return names[index];
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns an array with an EnumWithName for every possiblity in the enum.
        /// Each EnumWithName has both the enum value and its name.
        /// </summary>
        /// <returns>list of EnumWithName<E></returns>
        public EnumWithName<E>[] GetEnumWithNames()
        {
            var enumsWithName = new EnumWithName<E>[values.Length];

            // names[i] is in range because the constructor keeps both arrays the same length.
            for( int i=0; i<values.Length; ++i)
            {
                var ewn = new EnumWithName<E>(values[i], names[i]);
                enumsWithName[i] = ewn;
            }
            return enumsWithName;
        }
    }

    public abstract class EnumWithName
    {
        /// <summary>
        /// Returns an object which is clone of the current object,
        /// but has a different Enum, retrieved from the supplied int
        /// This method assumes that the names array is the same as the original array
        /// The only thing that differs is the int value, so that it has another name
        /// This method was created to keep the interop between c++ and c# simple.
        /// </summary>
        /// <param name="enumInteger">the int by which to replace the EnumValue</param>
        /// <returns></returns>
        public abstract object CloneWithOtherEnum(int enumInteger);

        /// <summary>
        /// Returns the object Enum value as an integer
        /// </summary>
        /// <returns> the Enum value as integer</returns>
        public abstract int ToInt();
    }

}
