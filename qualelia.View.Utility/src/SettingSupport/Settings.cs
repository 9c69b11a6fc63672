/*
 * Defines the base for settings objects whose one required member is VisitAll, which walks every
 * field through a Visitor. XML saving and loading, copying and comparison are all built on that
 * single walk: each operation wraps its source or sink in a visitor and hands it to VisitAll.
 * Copying first gathers one object's values into a dictionary through a LoadVisitor, then replays
 * that dictionary into the target's walk through a SaveVisitor. Comparison gathers both objects
 * the same way and compares the two dictionaries.
 */
using System;
using System.Collections.Generic;
using qualelia.View.Utility.SettingSupport.Detail;
using System.Xml;
using System.Xml.Serialization;

namespace qualelia.View.Utility.SettingSupport
{
    #region class Settings
    public abstract class Settings
    {
        public abstract void VisitAll(Visitor visitor);

        public virtual void SaveToXml(XmlWriter xmlOut)
        {
            VisitAll(new SaveToXmlVisitor(xmlOut));
        }

        public virtual void LoadFromXml(XmlNode xmlIn)
        {
            VisitAll(new LoadFromXmlVisitor(xmlIn));
        }

        /// <summary>
        /// By default this is the same as LoadFromXml; subclasses can override it to read other XML
        /// layouts.
        /// </summary>
        public virtual void LoadFromXmlBackward(XmlNode xmlIn)
        {
            LoadFromXml(xmlIn);
        }

        /// <summary>
        /// Copies in two passes: this object's walk fills a dictionary, and the target's walk is
        /// then fed from that dictionary.
        /// </summary>
        public void CopyTo(Settings s)
        {
            var v1 = new LoadVisitor();
            VisitAll(v1);
            var v2 = new SaveVisitor(v1.Settings);
            s.VisitAll(v2);
        }

        public bool HasEqualSettings(Settings other)
        {
            var v1 = new LoadVisitor();
            VisitAll(v1);
            var v2 = new LoadVisitor();
            other.VisitAll(v2);
            return HasEqualSettings(v1.Settings, v2.Settings);
        }

        private static bool HasEqualSettings(Dictionary<string, object> d1, Dictionary<string, object> d2)
        {
            if (d1.Count != d2.Count)
                return false;
            // Sorting both key lists lets them be matched pairwise whatever the dictionary order;
            // with equal counts, any mismatch at the same index means the key sets differ, e.g.
            // {a,b} against {a,c} fails at index 1.
            var keys1 = new List<string>(d1.Keys);
            keys1.Sort();
            var keys2 = new List<string>(d2.Keys);
            keys2.Sort();
            for (var i = 0; i < keys1.Count; ++i)
            {
                var key1 = keys1[i];
                var key2 = keys2[i];
                if (key1 != key2)
                    return false;
                var o1 = d1[key1];
                var o2 = d2[key2];
                // Nested settings are compared recursively through their own dictionaries.
                if (o1 is Dictionary<string, object> s1 && o2 is Dictionary<string, object> s2)
                {
                    if (!HasEqualSettings(s1, s2))
                        return false;
                }
                else if (o1 is List<Dictionary<string, object>> l1 && o2 is List<Dictionary<string, object>> l2)
                {
                    // Lists of nested settings must match in length and element by element in
                    // order, so the same elements in a different order count as unequal.
                    if (l1.Count != l2.Count)
                        return false;
                    for (var j = 0; j < l1.Count; ++j)
                        if (!HasEqualSettings(l1[j], l2[j]))
                            return false;
                }
                else if (!Equals(o1, o2))
                    return false;
            }
            return true;
        }

        public virtual void ValidateSettings()
        {
        }

        protected Settings()
        {
        }
    }
    #endregion

    #region class SettingsCopier
    public static class SettingsCopier
    {
        /// <summary>
        /// Runs the same two-pass copy as CopyTo but returns the target, so the call can be used
        /// inside an expression.
        /// </summary>
        public static T Copy<T>(T from, T to) where T : Settings
        {
            var v1 = new LoadVisitor();
            from.VisitAll(v1);
            var v2 = new SaveVisitor(v1.Settings);
            to.VisitAll(v2);
            return to;
        }
    }
    #endregion
}
