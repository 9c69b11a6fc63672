// Stand-in for the DevExpress WinForms suite (not served by any registry here): the editor
// registry (EditorRegistrationInfo, EditorClassInfo, EditImageIndexes, UserRepositoryItemAttribute).
// It pairs an editor name with its editor type, repository item type, view-info type, painter and
// accessibility type; editors create their Properties, painters and accessible objects from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
    public enum EditImageIndexes { ButtonEdit, PopUpEdit, DateEdit, ComboBoxEdit }

    /// <summary>Names the static method that registers a custom repository item.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }

        public string RegisterMethodName { get; }
    }

    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter,
            bool designTimeVisible, EditImageIndexes imageIndex, Type accessibleType)
            : this(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, (Image)null, accessibleType)
        {
            ImageIndex = imageIndex;
        }

        public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter,
            bool designTimeVisible, Image image, Type accessibleType)
        {
            Name = name;
            EditorType = editorType;
            RepositoryType = repositoryType;
            ViewInfoType = viewInfoType;
            Painter = painter;
            DesignTimeVisible = designTimeVisible;
            Image = image;
            AccessibleType = accessibleType;
        }

        public string Name { get; }
        public Type EditorType { get; }
        public Type RepositoryType { get; }
        public Type ViewInfoType { get; }
        public BaseEditPainter Painter { get; }
        public bool DesignTimeVisible { get; }
        public Image Image { get; }
        public EditImageIndexes ImageIndex { get; }
        public Type AccessibleType { get; }
    }

    public class EditorClassInfoCollection : IEnumerable<EditorClassInfo>
    {
        private readonly Dictionary<string, EditorClassInfo> infos = new Dictionary<string, EditorClassInfo>();

        /// <summary>Registering a name again replaces the earlier entry, so repeated registration is harmless.</summary>
        public void Add(EditorClassInfo info)
        {
            lock (infos)
                infos[info.Name] = info;
        }

        /// <summary>The entry registered under <paramref name="name"/>, or null.</summary>
        public EditorClassInfo this[string name]
        {
            get
            {
                lock (infos)
                    return name != null && infos.TryGetValue(name, out var info) ? info : null;
            }
        }

        public IEnumerator<EditorClassInfo> GetEnumerator() => infos.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();

        /// <summary>Starts with the built-in editors that take part in the registry.</summary>
        public EditorRegistrationInfo()
        {
            // Only these five names resolve in this registry; the DevExpress default registry also
            // lists its other editors, such as DateEdit and CheckEdit.
            Editors.Add(new EditorClassInfo("TextEdit", typeof(TextEdit), typeof(RepositoryItemTextEdit), typeof(TextEditViewInfo),
                new TextEditPainter(), true, EditImageIndexes.ButtonEdit, typeof(DevExpress.Accessibility.BaseAccessible)));
            Editors.Add(new EditorClassInfo("ButtonEdit", typeof(ButtonEdit), typeof(RepositoryItemButtonEdit), typeof(ButtonEditViewInfo),
                new ButtonEditPainter(), true, EditImageIndexes.ButtonEdit, typeof(DevExpress.Accessibility.ButtonEditAccessible)));
            Editors.Add(new EditorClassInfo("PopupBaseEdit", typeof(PopupBaseEdit), typeof(RepositoryItemPopupBase), typeof(PopupBaseEditViewInfo),
                new ButtonEditPainter(), false, EditImageIndexes.PopUpEdit, typeof(DevExpress.Accessibility.PopupEditAccessible)));
            Editors.Add(new EditorClassInfo("ComboBoxEdit", typeof(ComboBoxEdit), typeof(RepositoryItemComboBox), typeof(ComboBoxViewInfo),
                new ButtonEditPainter(), true, EditImageIndexes.ComboBoxEdit, typeof(DevExpress.Accessibility.ComboBoxEditAccessible)));
            Editors.Add(new EditorClassInfo("PopupContainerEdit", typeof(PopupContainerEdit), typeof(RepositoryItemPopupContainerEdit), typeof(PopupBaseEditViewInfo),
                new ButtonEditPainter(), true, EditImageIndexes.PopUpEdit, typeof(DevExpress.Accessibility.PopupEditAccessible)));
        }

        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
    }
}
