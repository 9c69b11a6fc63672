/*
 * Declares the visitor through which settings objects expose their fields: one Visit overload per
 * supported field type, each taking the field by ref so a single traversal can either read or
 * write it. Enums go through VisitEnum, which returns the value instead of using ref, and nested
 * settings objects go through VisitSubSettings. VisitList first offers a list to WriteList and
 * then takes back whatever ReadList returns. The base versions of those two do nothing and return
 * the input's elements, so a visitor that ignores lists still yields a list with the same
 * elements.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport
{
    #region Class Visitor
    /// <summary>
    /// Abstract visitor to visit all the fields of a settings subclass.
    /// </summary>
    public abstract class Visitor
    {
        /// <summary>
        /// Set from the constructor argument; being a public field, it can also be read or changed
        /// afterwards.
        /// </summary>
        public bool Load;

        #region public primitive methods
        public abstract void Visit(string key, ref bool value);
        public abstract void Visit(string key, ref string value);
        public abstract void Visit(string key, ref int value);
        public abstract void Visit(string key, ref long value);
        public abstract void Visit(string key, ref float value);
        public abstract void Visit(string key, ref double value);
        public abstract void Visit(string key, ref double value, bool bValueIsDefault);
        public abstract void Visit(string key, ref Font value);
        public abstract void Visit(string key, ref Color value);
        public abstract void Visit(string key, ref System.Drawing.Drawing2D.ColorBlend value);
        public abstract void Visit(string key, ref Point value);
        public abstract void Visit(string key, ref PointF value);
        public abstract void Visit(string key, ref Size value);
        public abstract void Visit(string key, ref SizeF value);
        public abstract void Visit(string key, ref Path value);

        /// <summary>
        /// A field of a concrete enum type cannot bind to a ref Enum parameter, so the caller
        /// passes the current value with its type and assigns the returned value back.
        /// </summary>
        public abstract Enum VisitEnum(string key, Enum value, Type type);

        public abstract void Visit(string key, ref DynValueSettings dynValueSettings);

        public abstract void Visit(string key, ref UserString userString);

        public abstract void Visit(string key, ref Guid id);

        public abstract void Visit(string key, ref NumberFormatter numberFormatter);

        public abstract void Visit(string key, ref ChannelId channelId);
        #endregion

        #region public composite methods
        public abstract void VisitSubSettings(string key, Settings subSettings);

        public List<T> VisitList<T>(string key, string elementKey, IList<T> list) where T : Settings
        {
            WriteList(key, elementKey, list);
            // ReadList runs after WriteList, and every element it returns is cast to T; an element
            // of another type would throw InvalidCastException.
            var returnList = ReadList(key, elementKey, list, typeof (T)).Select(element => (T)element);
            return returnList.ToList();
        }

        public virtual void WriteList(string listKey, string elementKey, IEnumerable<Settings> list)
        {
        }

        public virtual List<Settings> ReadList(string key, string elementKey, IEnumerable<Settings> list, Type type)
        {
            // ToList builds a new list, so VisitList never hands back the caller's own list
            // instance, even when nothing is read.
            return list.ToList();
        }
        #endregion

        protected Visitor(bool bLoad)
        {
            Load = bLoad;
        }
    }
    #endregion
}
