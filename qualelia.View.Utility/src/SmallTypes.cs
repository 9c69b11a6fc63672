using System;
using System.Collections.Generic;
using System.Windows.Forms;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility
{
    /// <summary>What a field selects when it takes the focus from a neighbour.</summary>
    enum Selection { None, All };

    /// <summary>Data of a FieldChanged event.</summary>
    public class FieldChangedEventArgs : EventArgs
    {
    }

    /// <summary>A control that shows and edits a UserString.</summary>
    public interface IUserStringControl
    {
        UserString UserString { get; set; }
    }

    /// <summary>An enum value with its display name; ToString gives the name.</summary>
    public class EnumWithName<E> : EnumWithName where E : Enum
    {
        /// <summary>Names given so far, so a clone for another value finds that value's name.</summary>
        private static readonly Dictionary<E, string> knownNames = new Dictionary<E, string>();

        public EnumWithName(E value, string name)
        {
            Value = value;
            Name = name;
            lock (knownNames)
                knownNames[value] = name;
        }

        public E Value { get; }
        public string Name { get; }

        public override object CloneWithOtherEnum(int enumInteger)
        {
            var value = (E)Enum.ToObject(typeof(E), enumInteger);
            string name;
            lock (knownNames)
                knownNames.TryGetValue(value, out name);
            return new EnumWithName<E>(value, name ?? value.ToString());
        }

        public override int ToInt() => Convert.ToInt32(Value);

        public override string ToString() => Name;
    }

    public static class ReplaceUtil
    {
        /// <summary>
        /// Puts newCtrl in the place of ctrl (position, size, tab order, anchor, dock, parent)
        /// and disposes ctrl.
        /// </summary>
        public static T ReplaceControl<T>(Control ctrl, T newCtrl) where T : Control
        {
            newCtrl.Location = ctrl.Location;
            newCtrl.Size = ctrl.Size;
            newCtrl.TabIndex = ctrl.TabIndex;
            newCtrl.Anchor = ctrl.Anchor;
            newCtrl.Dock = ctrl.Dock;
            Control parent = ctrl.Parent;
            if (parent != null)
            {
                int index = parent.Controls.GetChildIndex(ctrl);
                parent.Controls.Remove(ctrl);
                parent.Controls.Add(newCtrl);
                parent.Controls.SetChildIndex(newCtrl, index);
            }
            ctrl.Dispose();
            return newCtrl;
        }
    }
}
