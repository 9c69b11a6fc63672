/*
 * Provides a DevExpress popup editor for DynValueSettings. RepositoryItemDynValueEdit holds the
 * range, default, parser and channel tree, and registers the editor together with its painter.
 * DynValueEdit opens a DynValuePopup that hosts the repository item's tree. Picking a node closes
 * the popup with new settings, either a channel id or the static node. Static values are typed as
 * text, parsed by ParseEditorValue and clamped in the EditValue setter. DynValueEditPainter draws
 * an icon and a name. DynValueEditor is a separate combobox-style control that keeps its own
 * DynValueSettings in sync with typed text and tree selection, using special static and disabled
 * nodes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Popup.Animation;
using DevExpress.XtraEditors.Controls;

using qualelia.Data;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;
using qualelia.Data.Model;
using DevExpress.Skins;
using qualelia.Client.Data;

namespace qualelia.View.Utility
{
  #region RepositoryItemDynValueEdit
  /// <summary>
  /// Repository item for the DynValueEdit control.
  /// </summary>
  [UserRepositoryItem("RegisterDynValueEdit")]
  public class RepositoryItemDynValueEdit : RepositoryItemPopupBase
  {
    #region Properties and members
    /// <summary>
    /// Index 0 holds the static checkmark and index 1 the analog signal icon. The painter picks
    /// images by these indexes, so the Add order in the static constructor matters.
    /// </summary>
    public static ImageList ImageList;
    /// <summary>
    /// Shared instance, replaced on each call of RegisterDynValueEdit.
    /// </summary>
    static DynValueEditPainter painter = null;

    ChannelTreeFilter treeFilter;
    IChannelTree channelTree;
    /// <summary>
    /// True when the tree was set through the ChannelTree setter, false after Assign. Dispose only
    /// disposes a tree it owns.
    /// </summary>
    bool ownsChannelTree;

    public bool UsePopupFormWidth { get; set; }

    public double DefaultValue { get; set; }
    public string StaticId { get; private set; }
    public double MinValue { get; set; }
    public double MaxValue { get; set; }
    public IChannelIdParser IdParser { get; set; }

    /// <summary>
    /// The Static flag is always OR-ed in, so the static node cannot be filtered out of the tree.
    /// The value is also pushed to a tree that is already set.
    /// </summary>
    public ChannelTreeFilter TreeFilter
    {
      get { return treeFilter; }
      set
      {
        treeFilter = value | ChannelTreeFilter.Static;
        if (channelTree != null)
          channelTree.Filter = treeFilter;
      }
    }

    /// <summary>
    /// Configures the given tree: providers by MultiSource, single selection, the current filter,
    /// and a new special static node whose id becomes StaticId. Each non-null assignment adds
    /// another special node.
    /// </summary>
    public IChannelTree ChannelTree
    {
      get { return channelTree; }
      set
      {
        channelTree = value;
        ownsChannelTree = true;
        if (channelTree == null) return;
        if (channelTree is IChannelTree2 ct2)
          ct2.Providers = bMultiSource ? DataProviderType.All : DataProviderType.Server;
        channelTree.MultiSelect = false;
        channelTree.Filter = TreeFilter;
        StaticId = channelTree.AddSpecialNode(Resources.StaticValue, Icons.Gui.All.Images.CheckmarkGreen(16));
      }
    }

    /// <summary>
    /// When true, the tree shows all provider types; otherwise it shows only server ones.
    /// </summary>
    protected bool bMultiSource = false;

    public bool MultiSource
    {
      get { return bMultiSource; }
      set
      {
        // An unchanged value returns early without touching the tree.
        if (bMultiSource == value) return;
        bMultiSource = value;
        if (channelTree is IChannelTree2 ct2)
          ct2.Providers = bMultiSource ? DataProviderType.All : DataProviderType.Server;
      }
    }
    #endregion

    #region Construction/Initialization
    /// <summary>
    /// Registers the editor and fills the shared image list. The order of the two Add calls defines
    /// image indexes 0 and 1.
    /// </summary>
    static RepositoryItemDynValueEdit()
    {
      RegisterDynValueEdit();
      ImageList = new ImageList();
      ImageList.ColorDepth = ColorDepth.Depth32Bit;
      ImageList.ImageSize = new Size(16, 16);
      ImageList.Images.Add(Icons.Gui.All.Images.CheckmarkGreen(16));
      ImageList.Images.Add(Resources.signal_analog_16);
    }

    /// <summary>
    /// Called from both static constructors, so registration happens whichever of the two types is
    /// used first.
    /// </summary>
    public static void RegisterDynValueEdit()
    {
      painter = new DynValueEditPainter();
      EditorRegistrationInfo.Default.Editors.Add(
        new EditorClassInfo("DynValueEdit", typeof(DynValueEdit), typeof(RepositoryItemDynValueEdit),
          typeof(PopupBaseEditViewInfo), painter, false, EditImageIndexes.PopUpEdit,
          typeof(DevExpress.Accessibility.PopupEditAccessible)));
    }

    /// <summary>
    /// Starts with an unbounded range, a default of 0, and a filter for numeric and analog channels
    /// plus the static node.
    /// </summary>
    public RepositoryItemDynValueEdit()
    {
      DefaultValue = 0;
      MinValue = double.MinValue;
      MaxValue = double.MaxValue;

      IdParser = null;
      StaticId = null;
      channelTree = null;
      treeFilter = ChannelTreeFilter.NumericChannels | ChannelTreeFilter.AnalogChannels | ChannelTreeFilter.Static;

      // Uses the current culture so masked input matches the CurrentCulture parsing in
      // ParseEditorValue.
      Mask.Culture = System.Globalization.CultureInfo.CurrentCulture;
      AllowNullInput = DefaultBoolean.False;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Only the item that was given the tree disposes it; a copy made through Assign shares
        // the tree and leaves it to that item.
        if (ownsChannelTree && ChannelTree?.Control != null)
        {
          ChannelTree.Control.Dispose();
          ChannelTree = null;
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Overrides
    public override string EditorTypeName
    {
      get { return "DynValueEdit"; }
    }

    /// <summary>
    /// The tree field is copied directly, not through the setter, so no extra static node is added
    /// and the copied StaticId stays valid. MultiSource goes through its property and re-applies
    /// providers on the shared tree if the value differs.
    /// </summary>
    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);

      RepositoryItemDynValueEdit source = item as RepositoryItemDynValueEdit;
      if (source == null) return;

      IdParser = source.IdParser;
      StaticId = source.StaticId;
      channelTree = source.ChannelTree;
      ownsChannelTree = false;
      // Copied as the field, so the Static flag added by the source's setter carries over
      // unchanged.
      treeFilter = source.treeFilter;
      MultiSource = source.MultiSource;
      DefaultValue = source.DefaultValue;
      MinValue = source.MinValue;
      MaxValue = source.MaxValue;
      UsePopupFormWidth = source.UsePopupFormWidth;
    }

    /// <summary>
    /// Returns null if the base creates an editor of another type.
    /// </summary>
    public DynValueEdit CreateEditor()
    {
      return base.CreateEditor() as DynValueEdit;
    }

    #endregion
  }
  #endregion // RepositoryItemDynValueEdit

  #region DynValuePopup
  /// <summary>
  /// The popup form with the channel tree.
  /// </summary>
  class DynValuePopup : PopupBaseSizeableForm
  {
    #region Constructors
    /// <summary>
    /// The repository item's ChannelTree must be set before the popup is created, because its
    /// Control is added to this form here.
    /// </summary>
    public DynValuePopup(DynValueEdit dynValueEdit) : base(dynValueEdit)
    {
      repositoryItem = (RepositoryItemDynValueEdit)dynValueEdit.Properties;
      Tree = repositoryItem.ChannelTree;
      this.Controls.Add(Tree.Control);
      Font = SystemFonts.DefaultFont;
      usePopupFormWidth = repositoryItem.UsePopupFormWidth;
    }
    #endregion

    #region Overrides
    public override object ResultValue
    {
      get { return resultValue; }
    }

    RepositoryItemDynValueEdit DynProperties
    {
      get { return (RepositoryItemDynValueEdit)Properties; }
    }

    /// <summary>
    /// Preselects the static node for a null or static value, and the channel otherwise.
    /// resultValue starts as the current value, so closing without a selection returns it
    /// unchanged.
    /// </summary>
    protected override void OnBeforeShowPopup()
    {
      if (Tree != null)
      {
        Tree.Control.Location = Point.Empty;
        Tree.Control.Dock = DockStyle.None;

        UpdateTreeBounds();
        var value = OwnerEdit.EditValue as DynValueSettings;

        if (value == null || value.IsStatic())
          Tree.SelectedChannel = DynProperties.StaticId;
        else
          Tree.SelectedChannel = value.ChannelId;

        resultValue = value;
        Tree.AfterSelect += tree_AfterSelect;
      }

      base.OnBeforeShowPopup();
    }

    /// <summary>
    /// Keeps the default value from the current EditValue, or from the repository item when that is
    /// not settings, so a typed static number survives a switch to a channel. The static node
    /// yields settings with an empty ChannelId.
    /// </summary>
    void tree_AfterSelect(IChannelTree sender, string id)
    {
      if (Tree == null) return;
      if (id == null) return;

      double defaultValue = DynProperties.DefaultValue;
      var s = OwnerEdit.EditValue as DynValueSettings;
      if (s != null)
        defaultValue = s.DefaultValue;


      var settings = new DynValueSettings(defaultValue);
      settings.ChannelId = Tree.SelectedChannel != DynProperties.StaticId ? Tree.SelectedChannel : string.Empty;
      resultValue = settings;
      ClosePopup(PopupCloseMode.Normal);
    }

    /// <summary>
    /// Unsubscribes and detaches the shared tree before base disposal, so disposing the form does
    /// not dispose the tree and the tree no longer calls into this popup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (Tree != null)
      {
        Tree.AfterSelect -= tree_AfterSelect;
        this.Controls.Remove(Tree.Control);
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The width is PopupFormWidth only when UsePopupFormWidth is set and that width is above 0;
    /// otherwise it is the owner's width. For example, a PopupFormWidth of 0 uses OwnerEdit.Width.
    /// A size stored by a resize takes precedence over the 250-pixel default height.
    /// </summary>
    protected override Size CalcFormSizeCore()
    {
      int width;

      if (usePopupFormWidth && repositoryItem?.PopupFormWidth > 0)
        width = repositoryItem.PopupFormWidth;
      else
        width = OwnerEdit.Width;

      if (resizedSize != Size.Empty)
        return resizedSize;
      return CalcFormSize(new Size(width, 250));
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Reserves a 25-pixel strip for the size bar. With a bottom grip the tree is moved down 25
    /// pixels; otherwise its height is reduced by 25 pixels.
    /// </summary>
    private void UpdateTreeBounds()
    {
      if (Tree == null) return;

      Tree.Control.Location = Point.Empty;
      Tree.Control.Dock = DockStyle.None;

      var rect = ClientRectangle;

      var grip = ViewInfo.GripObjectInfo.GripPosition;
      if (grip == SizeGripPosition.BottomLeft || grip == SizeGripPosition.BottomRight)
        rect.Y += 25; // size of toolbar as overlay
      else
        rect.Height -= 25;
      Tree.Control.Bounds = rect;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      UpdateTreeBounds();
      // Remembered for CalcFormSizeCore. Because DynValueEdit disposes the popup on each close,
      // this lasts only as long as this popup instance.
      resizedSize = this.ClientSize;

    }
    #endregion

    #region Member variables
    readonly bool usePopupFormWidth;
    readonly RepositoryItemDynValueEdit repositoryItem;
    public IChannelTree Tree { get; }

    object resultValue;

    Size resizedSize = Size.Empty;
    #endregion
  } // class DynValuePopup

  #endregion // DynValuePopup

  #region DynValueEdit
  /// <summary>
  /// Edit control that has a dropdown form with a channel tree.
  /// It is used to edit a <see cref="DynValueSettings"/> object.
  /// </summary>
  public class DynValueEdit : PopupBaseEdit
  {
    #region Constructors

    static DynValueEdit()
    {
      RepositoryItemDynValueEdit.RegisterDynValueEdit();
    }

    public DynValueEdit()
    {
      popup = null;
    }
    #endregion

    #region Properties and members

    /// <summary>
    /// Created lazily by CreatePopupForm and disposed on every close, so each opening builds a
    /// fresh popup.
    /// </summary>
    DynValuePopup popup;

    /// <summary>
    /// Gets the tree in the popup form (for advanced users)
    /// </summary>
    public IChannelTree Tree { get { return popup?.Tree; } }

    /// <summary>
    /// Reads and writes the tree directly, bypassing the repository item's setter, so the Static
    /// flag is not added here. Throws NullReferenceException when ChannelTree is null.
    /// </summary>
    public ChannelTreeFilter TreeFilter
    {
      get { return DynValueProperties.ChannelTree.Filter; }
      set { DynValueProperties.ChannelTree.Filter = value; }
    }

    RepositoryItemDynValueEdit DynValueProperties
    {
      get { return Properties as RepositoryItemDynValueEdit; }
    }

    public override string EditorTypeName
    {
      get { return "DynValueEdit"; }
    }

    #endregion

    #region Overrides

    protected override PopupBaseForm CreatePopupForm()
    {
      if (popup == null)
        popup = new DynValuePopup(this);

      return popup;
    }

    /// <summary>
    /// Disposing after the base close means the next opening creates a new popup, which selects the
    /// node again and re-subscribes.
    /// </summary>
    protected override void ClosePopup(PopupCloseMode closeMode)
    {
      base.ClosePopup(closeMode);

      // Dispose the Popup object.
      if (popup != null)
      {
        popup.Dispose();
        popup = null;
      }
    }

    /// <summary>
    /// Clamps the settings' DefaultValue in place on the passed object. For example, with Min 0,
    /// Max 10 and a default of 12, the default becomes 10. Values that are not DynValueSettings,
    /// such as raw text, pass through unchanged and leave TextEditStyle as it is.
    /// </summary>
    public override object EditValue
    {
      get { return base.EditValue; }
      set
      {
        // ensure bounds are correct
        DynValueSettings settings = value as DynValueSettings;
        if (settings != null)
        {
          settings.DefaultValue = Math.Min(MaxValue, Math.Max(MinValue, settings.DefaultValue));
          value = settings;
        }

        base.EditValue = value;
        UpdateDisplayText();

        if (settings != null)
        {
          // a static value is edited as text, a channel is only drawn by the painter
          if (settings.IsStatic())
          {
            Properties.TextEditStyle = TextEditStyles.Standard;
          }
          else
          {
            Properties.TextEditStyle = TextEditStyles.HideTextEditor;
          }
        }
      }
    }

    /// <summary>
    /// Re-assigning EditValue re-runs the clamp on the current settings with the new bound.
    /// </summary>
    public double MinValue
    {
      get
      {
        return DynValueProperties.MinValue;
      }
      set
      {
        DynValueProperties.MinValue = value;
        EditValue = EditValue;
      }
    }

    public double MaxValue
    {
      get
      {
        return DynValueProperties.MaxValue;
      }
      set
      {
        DynValueProperties.MaxValue = value;
        EditValue = EditValue;
      }
    }

    /// <summary>
    /// Converts pending text through ParseEditorValue before returning. The result can still be
    /// null, for instance when EditValue is null, because only strings are parsed.
    /// </summary>
    public DynValueSettings DynValue
    {
      get
      {
        if (!(EditValue is DynValueSettings))
          ParseEditorValue();
        return EditValue as DynValueSettings;
      }
      set
      {
        EditValue = value;
      }
    }

    /// <summary>
    /// For example, under a culture using a comma, the numpad decimal key inserts ",".
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // must convert decimalseparator-keydown into typed char to get a callback in mask manager
      if (e.KeyCode == Keys.Decimal)
      {
        e.Handled = true;
        e.SuppressKeyPress = true;
        SelectedText = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Only string edit values are handled. Parseable text becomes static settings, for example
    /// "1.5" under en-US gives 1.5, and the EditValue setter then clamps it. Unparseable text
    /// becomes the repository default when there was no old value; otherwise it reverts to
    /// OldEditValue, which is null if that was not settings.
    /// </summary>
    protected override void ParseEditorValue()
    {
      string text = EditValue as string;
      if (text != null)
      {
        double dValue;
        if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out dValue))
        {
          EditValue = new DynValueSettings(dValue);
        }
        else
        {

          if (OldEditValue == null)
          {
            // value was cleared, we set default value
            EditValue = new DynValueSettings(DynValueProperties.DefaultValue);
          }
          else
          {
            EditValue = OldEditValue as DynValueSettings;
          }
        }
      }

    }
    #endregion
  }
  #endregion // DynValueEdit

  #region DynValueEditPainter
  /// <summary>
  /// Replaces the plain text of the editor with an icon followed by a name.
  /// </summary>
  class DynValueEditPainter : ButtonEditPainter
  {
    /// <summary>
    /// Draws nothing unless the value is DynValueSettings and the item is a
    /// RepositoryItemDynValueEdit. Static settings show the default in the current culture with
    /// image 0. With an IdParser, the parser supplies name and image. Otherwise the raw channel id
    /// is shown with image 1.
    /// </summary>
    protected override void DrawText(ControlGraphicsInfoArgs info)
    {
      PopupBaseEditViewInfo vi = info.ViewInfo as PopupBaseEditViewInfo;
      if (vi == null) return;

      DynValueSettings settings = vi.EditValue as DynValueSettings;
      if (settings == null) return;

      RepositoryItemDynValueEdit item = vi.Item as RepositoryItemDynValueEdit;
      if (item == null) return;

      // determine image & text
      string name;
      Image image;
      if (settings.IsStatic())
      {
        name = settings.DefaultValue.ToString(CultureInfo.CurrentCulture.NumberFormat);
        image = RepositoryItemDynValueEdit.ImageList.Images[0];
      }
      else if (item.IdParser != null)
      {
        name = item.IdParser.GetDisplayName(settings.ChannelId);
        image = item.IdParser.GetImage(settings.ChannelId);
      }
      else
      {
        name = settings.ChannelId;
        image = RepositoryItemDynValueEdit.ImageList.Images[1];
      }

      // determine content rect
      Rectangle cr = vi.ContentRect;
      Point location = vi.ContentRect.Location;
      // Centers the image vertically. For example, a 20-pixel content height with a 16-pixel image
      // gives an offset of 2. The text then starts 4 pixels to the right of the image.
      location = new Point(location.X + 1, location.Y + (cr.Height - image.Height) / 2);
      int right = cr.Right;
      cr.X = location.X + image.Width + 4;
      cr.Width = right - cr.X;

      // Draw the image.
      info.Graphics.DrawImageUnscaled(image, location);

      // draw the string
      vi.PaintAppearance.DrawString(info.Cache, name, cr);
    }
  }
  #endregion // DynValueEditPainter

  /// <summary>
  /// Combobox with a channel tree and an edit box. Typed numbers or text become static settings,
  /// tree picks set a channel, and an optional disabled node is available.
  /// </summary>
  public class DynValueEditor : ChannelTreeCombobox
  {
    #region Constructors
    public DynValueEditor(IViewHost host) : this(host, false) { }

    /// <summary>
    /// host is cast to IViewHost3 to fetch the parser, so other hosts throw InvalidCastException.
    /// The disabled node exists only when allowDisable is true; otherwise disabledValueId is null
    /// and AllowDisabled is false.
    /// </summary>
    public DynValueEditor(IViewHost host, bool allowDisable) : base(host as IViewHost2)
    {
      MultiSource = true;
      ReadOnly = false;
      m_editbox.TextChanged += m_editbox_TextChanged;
      m_editbox.LostFocus += m_editbox_LostFocus;
      m_editbox.CopyContent += m_editbox_CopyContent;
      m_editbox.PasteContent += m_editbox_PasteContent;

      textMode = false;

      parser = ((IViewHost3)host).GetService(typeof(IChannelIdParser)) as IChannelIdParser;
      staticValueId = tree.AddSpecialNode(Resources.StaticValue, Icons.Gui.All.Images.CheckmarkGreen(16));
      disabledValueId = allowDisable ? tree.AddSpecialNode(Resources.Disabled, Icons.Gui.Standard.Images.Delete(16)) : null;
    }

    #endregion

    #region Utilities
    /// <summary>
    /// Acts only when the parser sees no channel in the text. Empty text with AllowDisabled
    /// disables the settings. In text mode any other text becomes the static text. In numeric mode
    /// only text that double.TryParse accepts becomes the static value, so "abc" leaves the
    /// settings as they are. OnValueChanged fires only when the stored default actually changed.
    /// </summary>
    void m_editbox_TextChanged(object sender, EventArgs e)
    {
      if (ignoreTextChanges) return;
      if (parser.GetChannelType(m_editbox.Text) == ChannelType.None)
      {
        if (TextMode)
        {
          var dynSettings = dynamicValue as DynValueTextSettings;
          if (dynSettings == null)
            return;
          var oldvalue = dynSettings.DefaultText;
          if (AllowDisabled && string.IsNullOrEmpty(m_editbox.Text))
          {
            channelId = disabledValueId;
            dynSettings.Disable();
            displayImage = Icons.Gui.Standard.Images.Delete(16);
            Invalidate();
            if (oldvalue != dynSettings.DefaultText)
              OnValueChanged(oldvalue, m_editbox.Text);
          }
          else
          {
            dynSettings.DefaultText = m_editbox.Text;
            channelId = staticValueId;
            dynSettings.SetStatic(dynSettings.DefaultText);
            displayImage = Icons.Gui.All.Images.CheckmarkGreen(16);
            Invalidate();

            if (oldvalue != dynSettings.DefaultText)
              OnValueChanged(oldvalue, m_editbox.Text);
          }
        }
        else
        {
          var oldvalue = dynamicValue.DefaultValue;
          if (AllowDisabled && string.IsNullOrEmpty(m_editbox.Text))
          {
            channelId = disabledValueId;
            dynamicValue.Disable();
            displayImage = Icons.Gui.Standard.Images.Delete(16);
            Invalidate();
            if (oldvalue != dynamicValue.DefaultValue)
              OnValueChanged(oldvalue.ToString(), m_editbox.Text);
          }
          else if (double.TryParse(m_editbox.Text, out double parsed))
          {
            dynamicValue.DefaultValue = parsed;
            channelId = staticValueId;
            dynamicValue.SetStatic(dynamicValue.DefaultValue);
            displayImage = Icons.Gui.All.Images.CheckmarkGreen(16);
            Invalidate();

            if (oldvalue != dynamicValue.DefaultValue)
              OnValueChanged(oldvalue.ToString(), m_editbox.Text);
          }
        }
      }
    }

    /// <summary>
    /// Channel settings are stored under a custom "dynamicValue" format next to the selected text.
    /// Static values travel only as text.
    /// </summary>
    void m_editbox_CopyContent(object sender, EventArgs e)
    {
      Clipboard.Clear();
      DataObject data = new DataObject();
      if (!dynamicValue.IsStatic())
        data.SetData("dynamicValue", dynamicValue);
      data.SetData(DataFormats.StringFormat, m_editbox.SelectedText);
      Clipboard.SetDataObject(data);
    }

    /// <summary>
    /// Prefers copied channel settings and shows their display name. Otherwise it inserts plain
    /// text at the selection, which TextChanged then interprets.
    /// </summary>
    void m_editbox_PasteContent(object sender, EventArgs e)
    {
      DynValueSettings settings = (DynValueSettings)Clipboard.GetData("dynamicValue");
      if (settings != null)
      {
        m_editbox.Text = parser.GetDisplayName(settings.ChannelId);
        ChannelId = settings.ChannelId;
        Refresh();
      }
      else
        m_editbox.SelectedText = (string)Clipboard.GetData(DataFormats.StringFormat);
    }

    /// <summary>
    /// Shows the disabled label in an empty box. ignoreTextChanges stops the label from being
    /// parsed as static text.
    /// </summary>
    void m_editbox_LostFocus(object sender, EventArgs e)
    {
      if (AllowDisabled && string.IsNullOrEmpty(m_editbox.Text))
      {
        ignoreTextChanges = true;
        m_editbox.Text = Resources.Disabled;
        ignoreTextChanges = false;
      }
    }

    protected override void Dispose(bool disposing)
    {
      m_editbox.TextChanged -= m_editbox_TextChanged;
      m_editbox.LostFocus -= m_editbox_LostFocus;
      base.Dispose(disposing);
    }

    /// <summary>
    /// After a selection with the dropdown closed that lands on an enabled static value, the text
    /// is selected so a value can be typed at once.
    /// </summary>
    protected override void tree_AfterSelect(IChannelTree sender, string id)
    {
      base.tree_AfterSelect(sender, id);

      if (!DroppedDown && DynamicValue.IsStatic() && !DynamicValue.IsDisabled())
      {
        m_editbox.Focus();
        m_editbox.Select(0, m_editbox.Text.Length);
      }
    }

    /// <summary>
    /// Sets image, text, settings state and ReadOnly for the node id. Disabled and channel nodes
    /// are read-only; static is editable. ignoreTextChanges is set for the duration, so Value
    /// assignments do not re-enter TextChanged; the early return resets it as well.
    /// </summary>
    protected override void UpdateDisplay(string id)
    {
      ignoreTextChanges = true;
      if (id == disabledValueId)
      {
        displayImage = Icons.Gui.Standard.Images.Delete(16);
        Value = Resources.Disabled;
        dynamicValue.Disable();
        ReadOnly = true;
      }
      else if (id == staticValueId)
      {
        displayImage = Icons.Gui.All.Images.CheckmarkGreen(16);
        if (TextMode)
        {
          var dynSettings = dynamicValue as DynValueTextSettings;
          if (dynSettings == null)
          {
            ignoreTextChanges = false;
            return;
          }
          dynSettings.SetStatic(dynSettings.DefaultText);
          Value = dynSettings.DefaultText;
        }
        else
        {
          // NaN is replaced by 0 so the box shows a number.
          if (double.IsNaN(dynamicValue.DefaultValue))
            dynamicValue.DefaultValue = 0;
          dynamicValue.SetStatic(dynamicValue.DefaultValue);
          Value = dynamicValue.DefaultValue.ToString();
        }
        ReadOnly = false;
      }
      else
      {
        dynamicValue.ChannelId = channelId;
        base.UpdateDisplay(id);
        ReadOnly = true;
      }

      // Remembered so a TextMode change can redraw the current node.
      treeId = id;
      ignoreTextChanges = false;
    }
    #endregion

    #region Properties and members

    /// <summary>
    /// value must not be null. A disabled value maps to the disabled node only when AllowDisabled
    /// is true; otherwise it is judged as static or as a channel.
    /// </summary>
    public DynValueSettings DynamicValue
    {
      get { return dynamicValue; }
      set
      {
        dynamicValue = value;
        if (AllowDisabled && dynamicValue.IsDisabled())
          channelId = disabledValueId;
        else if (dynamicValue.IsStatic())
          channelId = staticValueId;
        else
          channelId = dynamicValue.ChannelId;
        UpdateDisplay(channelId);
      }
    }

    /// <summary>
    /// Shortens existing text that is too long. For example, a limit of 5 turns "123456" into
    /// "12345".
    /// </summary>
    public int MaxTextLength
    {
      get { return m_editbox.MaxLength; }
      set
      {
        m_editbox.MaxLength = value;
        if (m_editbox.Text.Length > m_editbox.MaxLength)
          m_editbox.Text = m_editbox.Text.Substring(0, m_editbox.MaxLength);
      }
    }

    /// <summary>
    /// Leaving text mode resets the length limit to 32767. A changed mode redraws the current node
    /// so the static value is shown as text or as a number.
    /// </summary>
    public bool TextMode
    {
      get { return textMode; }
      set
      {
        if (textMode != value)
        {
          textMode = value;

          if (!textMode)
            MaxTextLength = 32767;

          if (treeId != null)
            UpdateDisplay(treeId);
        }
      }
    }

    bool AllowDisabled
    {
      get { return !string.IsNullOrEmpty(disabledValueId); }
    }

    /// <summary>
    /// ctrl must have a parent. Layout properties are copied, the replaced control is disposed, and
    /// the new editor is appended to the parent's Controls rather than placed at ctrl's index.
    /// </summary>
    public static DynValueEditor ReplaceWithDynamicValueEditor(Control ctrl, IViewHost host)
    {
      DynValueEditor e = new DynValueEditor(host as IViewHost2);
      e.Tree.Filter = ChannelTreeFilter.AnalogChannels | ChannelTreeFilter.NumericChannels | ChannelTreeFilter.Static;
      e.Location = ctrl.Location;
      e.Size = ctrl.Size;
      e.TabIndex = ctrl.TabIndex;
      e.Anchor = ctrl.Anchor;
      e.MinimumSize = ctrl.MinimumSize;
      Control parent = ctrl.Parent;
      parent.Controls.Remove(ctrl);
      parent.Controls.Add(e);
      ctrl.Dispose();
      return e;
    }

    /// <summary>
    /// Ids of the special tree nodes. disabledValueId is null when disabling is not allowed.
    /// </summary>
    readonly string disabledValueId;
    readonly IChannelIdParser parser;
    readonly string staticValueId;

    /// <summary>
    /// Set while the code itself writes the edit box, so TextChanged does not treat that text as
    /// user input.
    /// </summary>
    bool ignoreTextChanges;
    bool textMode;
    DynValueSettings dynamicValue;
    #endregion
  }
}
