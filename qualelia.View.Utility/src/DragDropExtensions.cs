/*
 * Reads drag data as a given type, returning that type's default when the event carries no data or
 * the stored object is of another type.
 */
using System.Windows.Forms;

namespace qualelia.View.Utility{
    public static class DragDropExtensions {
        public static TData GetData<TData>(this DragEventArgs eventArgs){
            var data = eventArgs.Data?.GetData(typeof(TData));
            if (data is TData)
                return (TData)data;
            return default(TData);
        }
    }
}
