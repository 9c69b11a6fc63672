/*
 * Holds a single AllowChangeSignals flag and persists it either in the profile store through
 * IProfiler or in an XML element named UserInteraction. The profiler constructor loads the stored
 * value at once. The copy constructor shares the profiler and copies the in-memory flag without
 * reading the store. UserInteractionPropertiesNode shows these settings as a lazily built
 * UserInteractionControl page.
 */
using Icons.Gui.All;

namespace qualelia.View.Utility;

using System.Xml;


using qualelia.Client.View;
using Properties;
using qualelia.Utilities.Interfaces;


public class UserInteractionSettings
{
    readonly IProfiler profiler;
    private const string Section = "UserInteraction";

    public UserInteractionSettings(IProfiler profiler)
    {
        this.profiler = profiler;
        LoadFromRegistry();
    }

    public UserInteractionSettings(UserInteractionSettings userInteractionSettings)
    {
        profiler = userInteractionSettings.profiler;
        // Does not call LoadFromRegistry, so a clone keeps unsaved edits from the source.
        AllowChangeSignals = userInteractionSettings.AllowChangeSignals;
    }

    /// <summary>
    /// Creates a deep copy of the current settings
    /// </summary>
    public UserInteractionSettings Clone()
    {
        return new UserInteractionSettings(this);
    }

    /// <summary>
    /// Compares all settings to determine if they are the same
    /// </summary>
    /// <param name="other">The other setting to compare to</param>
    public bool IsSame(UserInteractionSettings other)
    {
        if (other == null)
            return false;

        if (AllowChangeSignals != other.AllowChangeSignals)
            return false;

        return true;
    }


    public void LoadFromRegistry()
    {
        // False when nothing has been stored yet.
        AllowChangeSignals = profiler.ReadProfileBool(Section, nameof(AllowChangeSignals), false);
    }

    public void LoadFromXml(XmlNode xmlIn)
    {
        // Expects the parent of the UserInteraction element. A missing element leaves the current
        // value untouched.
        XmlNode n = xmlIn[Section];
        if (n == null)
            return;
        // The current value is the fallback, so a missing child element also leaves it unchanged.
        AllowChangeSignals = XmlHelper.LoadElementBool(n, nameof(AllowChangeSignals), AllowChangeSignals);
    }


    public void SaveToRegistry()
    {
        profiler.WriteProfileBool(Section, nameof(AllowChangeSignals), AllowChangeSignals);
    }

    public void SaveToXml(XmlWriter xmlOut)
    {
        // Writes the element that LoadFromXml looks for, so the caller must pass that element's
        // parent when reading it back.
        xmlOut.WriteStartElement(Section);
        XmlHelper.AddElement(xmlOut, nameof(AllowChangeSignals), AllowChangeSignals);
        xmlOut.WriteEndElement();
    }

    public bool AllowChangeSignals { get; set; }
}

/// <summary>
/// Unlike GenericViewProperties.AddUserInteractionNode, building this node directly does not give
/// it a help topic.
/// </summary>
public class UserInteractionPropertiesNode : DynamicViewPropertiesNode
{
    public UserInteractionPropertiesNode(UserInteractionSettings settings) : base(Resources.UserInteraction, Images.UserPersonGroup(16), 
        () => new UserInteractionControl(settings)) {}
}
