namespace qualelia.View.Utility.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("qualelia.View.Utility.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        public static string AlphabeticAscending {
            get {
                return ResourceManager.GetString("AlphabeticAscending", resourceCulture);
            }
        }
        public static string AlphabeticDescending {
            get {
                return ResourceManager.GetString("AlphabeticDescending", resourceCulture);
            }
        }
        public static byte[] angle {
            get {
                object obj = ResourceManager.GetObject("angle", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static System.Drawing.Bitmap arrow_goto_right_16 {
            get {
                object obj = ResourceManager.GetObject("arrow_goto_right_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap arrow_long_vertical_24 {
            get {
                object obj = ResourceManager.GetObject("arrow_long_vertical_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap arrow_long_vertical_outline_24 {
            get {
                object obj = ResourceManager.GetObject("arrow_long_vertical_outline_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap arrow_right_blue_16x13 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue_16x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap autoscale_16 {
            get {
                object obj = ResourceManager.GetObject("autoscale_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Icon bands_16 {
            get {
                object obj = ResourceManager.GetObject("bands_16", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static byte[] BlackCrossCursor {
            get {
                object obj = ResourceManager.GetObject("BlackCrossCursor", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static System.Drawing.Icon braces {
            get {
                object obj = ResourceManager.GetObject("braces", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Bitmap braces_16 {
            get {
                object obj = ResourceManager.GetObject("braces_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap camera_trigger_imagestrip_32x16 {
            get {
                object obj = ResourceManager.GetObject("camera_trigger_imagestrip_32x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Center {
            get {
                return ResourceManager.GetString("Center", resourceCulture);
            }
        }
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap close_7x5 {
            get {
                object obj = ResourceManager.GetObject("close_7x5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Colors {
            get {
                return ResourceManager.GetString("Colors", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap colors_16 {
            get {
                object obj = ResourceManager.GetObject("colors_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string ColorSchemeGrey {
            get {
                return ResourceManager.GetString("ColorSchemeGrey", resourceCulture);
            }
        }
        public static string ColorSchemeHeat {
            get {
                return ResourceManager.GetString("ColorSchemeHeat", resourceCulture);
            }
        }
        public static string ColorSchemeJet {
            get {
                return ResourceManager.GetString("ColorSchemeJet", resourceCulture);
            }
        }
        public static string ColorSchemeJetWhite {
            get {
                return ResourceManager.GetString("ColorSchemeJetWhite", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap cursor_16 {
            get {
                object obj = ResourceManager.GetObject("cursor_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap cycle_expert_wave_16 {
            get {
                object obj = ResourceManager.GetObject("cycle_expert_wave_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap cycle_teach_wave_16 {
            get {
                object obj = ResourceManager.GetObject("cycle_teach_wave_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        public static string DeselectAll {
            get {
                return ResourceManager.GetString("DeselectAll", resourceCulture);
            }
        }
        public static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        public static string DockAll {
            get {
                return ResourceManager.GetString("DockAll", resourceCulture);
            }
        }
        public static byte[] drag_ana {
            get {
                object obj = ResourceManager.GetObject("drag_ana", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static byte[] drag_copy_cursor_32 {
            get {
                object obj = ResourceManager.GetObject("drag_copy_cursor_32", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static byte[] drag_dig {
            get {
                object obj = ResourceManager.GetObject("drag_dig", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static byte[] drag_mx1_cursor_32 {
            get {
                object obj = ResourceManager.GetObject("drag_mx1_cursor_32", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static byte[] drag_mx2_cursor_32 {
            get {
                object obj = ResourceManager.GetObject("drag_mx2_cursor_32", resourceCulture);
                return ((byte[])(obj));
            }
        }
        public static string DropMemoryTesterHardWarning {
            get {
                return ResourceManager.GetString("DropMemoryTesterHardWarning", resourceCulture);
            }
        }
        public static string DropMemoryTesterSoftWarning {
            get {
                return ResourceManager.GetString("DropMemoryTesterSoftWarning", resourceCulture);
            }
        }
        public static string Dynamic {
            get {
                return ResourceManager.GetString("Dynamic", resourceCulture);
            }
        }
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap expression_edit_strip_24x12 {
            get {
                object obj = ResourceManager.GetObject("expression_edit_strip_24x12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string FixedSize {
            get {
                return ResourceManager.GetString("FixedSize", resourceCulture);
            }
        }
        public static string FullClient {
            get {
                return ResourceManager.GetString("FullClient", resourceCulture);
            }
        }
        public static string FullClientTop {
            get {
                return ResourceManager.GetString("FullClientTop", resourceCulture);
            }
        }
        public static string FullScreen {
            get {
                return ResourceManager.GetString("FullScreen", resourceCulture);
            }
        }
        public static string FullScreenAll {
            get {
                return ResourceManager.GetString("FullScreenAll", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap green_arrow_16 {
            get {
                object obj = ResourceManager.GetObject("green_arrow_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Highlight {
            get {
                return ResourceManager.GetString("Highlight", resourceCulture);
            }
        }
        public static string HighlightAndIndicator {
            get {
                return ResourceManager.GetString("HighlightAndIndicator", resourceCulture);
            }
        }
        public static string Horizontal {
            get {
                return ResourceManager.GetString("Horizontal", resourceCulture);
            }
        }
        public static System.Drawing.Icon qualelia_bm_dp {
            get {
                object obj = ResourceManager.GetObject("qualelia_bm_dp", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Bitmap qualelia_logo_128 {
            get {
                object obj = ResourceManager.GetObject("qualelia_logo_128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string ImageAboveText {
            get {
                return ResourceManager.GetString("ImageAboveText", resourceCulture);
            }
        }
        public static string ImageBeforeText {
            get {
                return ResourceManager.GetString("ImageBeforeText", resourceCulture);
            }
        }
        public static string Indicator {
            get {
                return ResourceManager.GetString("Indicator", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap interrupt_gap_131x71 {
            get {
                object obj = ResourceManager.GetObject("interrupt_gap_131x71", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap interrupt_time_131x71 {
            get {
                object obj = ResourceManager.GetObject("interrupt_time_131x71", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
        public static string Large {
            get {
                return ResourceManager.GetString("Large", resourceCulture);
            }
        }
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap login_bar_352x72 {
            get {
                object obj = ResourceManager.GetObject("login_bar_352x72", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Maximized {
            get {
                return ResourceManager.GetString("Maximized", resourceCulture);
            }
        }
        public static string Medium {
            get {
                return ResourceManager.GetString("Medium", resourceCulture);
            }
        }
        public static string MenuColumns {
            get {
                return ResourceManager.GetString("MenuColumns", resourceCulture);
            }
        }
        public static string MenuResetColumns {
            get {
                return ResourceManager.GetString("MenuResetColumns", resourceCulture);
            }
        }
        public static string Minimized {
            get {
                return ResourceManager.GetString("Minimized", resourceCulture);
            }
        }
        public static string MonitorFolder {
            get {
                return ResourceManager.GetString("MonitorFolder", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap new_chart_item_16 {
            get {
                object obj = ResourceManager.GetObject("new_chart_item_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Icon new_module {
            get {
                object obj = ResourceManager.GetObject("new_module", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static string NewRow {
            get {
                return ResourceManager.GetString("NewRow", resourceCulture);
            }
        }
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        public static string NrCheckedItems {
            get {
                return ResourceManager.GetString("NrCheckedItems", resourceCulture);
            }
        }
        public static string OtherLanguages {
            get {
                return ResourceManager.GetString("OtherLanguages", resourceCulture);
            }
        }
        public static string Overlay {
            get {
                return ResourceManager.GetString("Overlay", resourceCulture);
            }
        }
        public static string PasswordVerificationError {
            get {
                return ResourceManager.GetString("PasswordVerificationError", resourceCulture);
            }
        }
        public static string PasteError {
            get {
                return ResourceManager.GetString("PasteError", resourceCulture);
            }
        }
        public static System.Drawing.Icon pda_main_icon_48 {
            get {
                object obj = ResourceManager.GetObject("pda_main_icon_48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Icon pda_server_icon_run_48x48 {
            get {
                object obj = ResourceManager.GetObject("pda_server_icon_run_48x48", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Bitmap phasors_icon_16 {
            get {
                object obj = ResourceManager.GetObject("phasors_icon_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Placeholder {
            get {
                return ResourceManager.GetString("Placeholder", resourceCulture);
            }
        }
        public static string Printing {
            get {
                return ResourceManager.GetString("Printing", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap red_lightning_155x298 {
            get {
                object obj = ResourceManager.GetObject("red_lightning_155x298", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap red_marker_5x9 {
            get {
                object obj = ResourceManager.GetObject("red_marker_5x9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap region_16 {
            get {
                object obj = ResourceManager.GetObject("region_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        public static string RemoveColorPoint {
            get {
                return ResourceManager.GetString("RemoveColorPoint", resourceCulture);
            }
        }
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        public static string Row {
            get {
                return ResourceManager.GetString("Row", resourceCulture);
            }
        }
        public static string Rows {
            get {
                return ResourceManager.GetString("Rows", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap select_mouse_cursor_16 {
            get {
                object obj = ResourceManager.GetObject("select_mouse_cursor_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap signal_analog_16 {
            get {
                object obj = ResourceManager.GetObject("signal_analog_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string SizeAll {
            get {
                return ResourceManager.GetString("SizeAll", resourceCulture);
            }
        }
        public static string Small {
            get {
                return ResourceManager.GetString("Small", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap sort_16 {
            get {
                object obj = ResourceManager.GetObject("sort_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap square_filled_violet_16 {
            get {
                object obj = ResourceManager.GetObject("square_filled_violet_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap stack_icon_24 {
            get {
                object obj = ResourceManager.GetObject("stack_icon_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string Static {
            get {
                return ResourceManager.GetString("Static", resourceCulture);
            }
        }
        public static string StaticValue {
            get {
                return ResourceManager.GetString("StaticValue", resourceCulture);
            }
        }
        public static string Stretch {
            get {
                return ResourceManager.GetString("Stretch", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap text_16 {
            get {
                object obj = ResourceManager.GetObject("text_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string TextAboveImage {
            get {
                return ResourceManager.GetString("TextAboveImage", resourceCulture);
            }
        }
        public static string TextBeforeImage {
            get {
                return ResourceManager.GetString("TextBeforeImage", resourceCulture);
            }
        }
        public static string Tile {
            get {
                return ResourceManager.GetString("Tile", resourceCulture);
            }
        }
        public static string TimeCreatedAscending {
            get {
                return ResourceManager.GetString("TimeCreatedAscending", resourceCulture);
            }
        }
        public static string TimeCreatedDescending {
            get {
                return ResourceManager.GetString("TimeCreatedDescending", resourceCulture);
            }
        }
        public static string TimeModifiedAscending {
            get {
                return ResourceManager.GetString("TimeModifiedAscending", resourceCulture);
            }
        }
        public static string TimeModifiedDescending {
            get {
                return ResourceManager.GetString("TimeModifiedDescending", resourceCulture);
            }
        }
        public static string TooltipButtonCopy {
            get {
                return ResourceManager.GetString("TooltipButtonCopy", resourceCulture);
            }
        }
        public static string TooltipButtonDelete {
            get {
                return ResourceManager.GetString("TooltipButtonDelete", resourceCulture);
            }
        }
        public static string TooltipButtonDown {
            get {
                return ResourceManager.GetString("TooltipButtonDown", resourceCulture);
            }
        }
        public static string TooltipButtonPaste {
            get {
                return ResourceManager.GetString("TooltipButtonPaste", resourceCulture);
            }
        }
        public static string TooltipButtonSort {
            get {
                return ResourceManager.GetString("TooltipButtonSort", resourceCulture);
            }
        }
        public static string TooltipButtonUp {
            get {
                return ResourceManager.GetString("TooltipButtonUp", resourceCulture);
            }
        }
        public static string Unassigned {
            get {
                return ResourceManager.GetString("Unassigned", resourceCulture);
            }
        }
        public static string UserInteraction {
            get {
                return ResourceManager.GetString("UserInteraction", resourceCulture);
            }
        }
        public static string UserString_SavingWhenClosing {
            get {
                return ResourceManager.GetString("UserString_SavingWhenClosing", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_paste_Click_Are_you_sure_you_want_to_override__0__strings_with_the_values_from_the_clipboard_ {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_paste_Click_Are_you_sure_you_want_to_override__0__strings_wi" +
                        "th_the_values_from_the_clipboard_", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_paste_Click_Invalid_data_on_clipboard {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_paste_Click_Invalid_data_on_clipboard", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_paste_Click_Overwrite_strings_ {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_paste_Click_Overwrite_strings_", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_paste_Click_The_data_on_the_clipboard_should_have_a_header_to_indicate_the_languages_of_each_column_ {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_paste_Click_The_data_on_the_clipboard_should_have_a_header_" +
                        "to_indicate_the_languages_of_each_column_", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Are_you_sure_you_want_to_delete_the_language___0___ {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Are_you_sure_you_want_to_delete" +
                        "_the_language___0___", resourceCulture);
            }
        }
        public static string UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Delete_language_ {
            get {
                return ResourceManager.GetString("UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Delete_language_", resourceCulture);
            }
        }
        public static string UserStringWrapper_Custom {
            get {
                return ResourceManager.GetString("UserStringWrapper_Custom", resourceCulture);
            }
        }
        public static string UserStringWrapper_EditString {
            get {
                return ResourceManager.GetString("UserStringWrapper_EditString", resourceCulture);
            }
        }
        public static string Vertical {
            get {
                return ResourceManager.GetString("Vertical", resourceCulture);
            }
        }
        public static string WarningFormDisabledOnReconnect_Caption {
            get {
                return ResourceManager.GetString("WarningFormDisabledOnReconnect_Caption", resourceCulture);
            }
        }
        public static string WarningFormDisabledOnReconnect_Text {
            get {
                return ResourceManager.GetString("WarningFormDisabledOnReconnect_Text", resourceCulture);
            }
        }
        public static string Zoom {
            get {
                return ResourceManager.GetString("Zoom", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap zoom_arrows_horizontal_40x13 {
            get {
                object obj = ResourceManager.GetObject("zoom_arrows_horizontal_40x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap zoom_arrows_vertical_52x10 {
            get {
                object obj = ResourceManager.GetObject("zoom_arrows_vertical_52x10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap zoom_center_squares_icon_28x7 {
            get {
                object obj = ResourceManager.GetObject("zoom_center_squares_icon_28x7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap zoom_x2_horizontal_32x13 {
            get {
                object obj = ResourceManager.GetObject("zoom_x2_horizontal_32x13", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap zoom_x2_vertical_52x8 {
            get {
                object obj = ResourceManager.GetObject("zoom_x2_vertical_52x8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
