/*
 * Keeps a double that follows a channel from an IDataProvider2, or falls back to a configured
 * default when no channel is set. ApplyConfiguration stores the default from the settings. It then
 * either drops the channel, for static settings, or swaps the referenced channel when the id
 * changed. Finally it calls UpdateValue, which reads the channel at a time taken from the advance
 * info and reports whether the value changed. DynValueText adds a string that comes from a text
 * channel, or from the formatted number for other channels. Remove hands the channel reference
 * back to the provider.
 */
using qualelia.Client.Data;
using qualelia.Client.View;
using System;

namespace qualelia.View.Utility
{
  /// <summary>
  /// Helper class that holds a value by a numeric channel.
  /// This is a wrapper around the data of the referenced channel.
  /// </summary>
  public class DynValue
  {
    #region Constructors
    /// <summary>
    /// Last value read. It is kept when a read yields NaN or no data, so change detection compares
    /// against it.
    /// </summary>
    protected double currentValue;
    protected IChannelInfo2 channel;
    protected double defaultValue;

    public DynValue()
    {
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Does nothing when no channel is held, so currentValue then keeps whatever it had. Otherwise
    /// it releases the reference, if a provider is given, and resets the value to the current
    /// default.
    /// </summary>
    protected virtual void ClearChannel(IDataProvider2 dataProvider)
    {
      if (channel != null)
      {
        if (dataProvider != null)
        {
          dataProvider.RemoveReferences(new string[] { channel.Id });
        }

        currentValue = defaultValue;
        channel = null;
      }
    }

    /// <summary>
    /// Returns true only when currentValue differs from its value on entry. Without a channel the
    /// value reverts to the default. When advanceInfos is given, it must have an entry at the
    /// channel's ProviderId.
    /// </summary>
    public virtual bool UpdateValue(AdvanceInfo[] advanceInfos)
    {
      double old = currentValue;
      if (channel == null)
      {
        currentValue = defaultValue;
        return currentValue != old;
      }

      IChannelData data = channel.Data;
      if (data != null)
      {
        // A null array or an advance time of zero or less reads at the end of the available range.
        // For example, an advance time of 0 falls through to data.AvailableTimeRange.End.
        long advanceTime = advanceInfos == null ? -1 : advanceInfos[channel.ProviderId].AdvanceTime;
        currentValue = data.GetDouble(advanceTime > 0 ? advanceTime : data.AvailableTimeRange.End);
        if (double.IsNaN(currentValue))
          currentValue = old;
      }

      return currentValue != old;
    }

    /// <summary>
    /// Builds advance info for ProviderId 0, read at timeRef, and ProviderId 1, read at
    /// long.MaxValue. A timeRef of zero or less makes provider 0 channels read the end of their
    /// available range.
    /// </summary>
    public virtual bool UpdateValue(long timeRef)
    {
      return UpdateValue(new AdvanceInfo[] { new AdvanceInfo(timeRef), new AdvanceInfo(long.MaxValue) });
    }

    [Obsolete]
    public virtual bool ApplyConfiguration(DynValueSettings settings, IDataProvider2 dataProvider, long timeRef)
    {
      ApplyConfigurationHelp(settings, ref dataProvider);
      return UpdateValue(timeRef);
    }

    public virtual bool ApplyConfiguration(DynValueSettings settings, IDataProvider2 dataProvider, AdvanceInfo[] advanceInfos)
    {
      ApplyConfigurationHelp(settings, ref dataProvider);
      return UpdateValue(advanceInfos);
    }

    /// <summary>
    /// The default is stored first, so a ClearChannel triggered here resets to the new default.
    /// Settings with the same channel id keep the existing reference and are not re-added. If the
    /// provider returns no info, channel stays null and UpdateValue yields the default.
    /// </summary>
    protected void ApplyConfigurationHelp(DynValueSettings settings, ref IDataProvider2 dataProvider)
    {
      defaultValue = settings.DefaultValue;
      if (settings.IsStatic())
      {
        ClearChannel(dataProvider);
        return;
      }
      if (channel == null || channel.Id != settings.ChannelId)
      {
        // The old reference is released before the new one is added, so a provider never holds
        // both.
        ClearChannel(dataProvider);
        IChannelInfo2[] info = null;
        dataProvider?.AddReferencesEx(new string[] { settings.ChannelId }, out info);
        if (info != null && info.Length > 0)
          channel = info[0];
      }
    }

    public double CurrentValue
    {
      get { return currentValue; }
      set { currentValue = value; }
    }
    public string ChannelId
    {
      // Returns an empty string when no channel is held.
      get { return channel != null ? channel.Id : ""; }
    }

    public void Remove(IDataProvider2 dataprovider)
    {
      ClearChannel(dataprovider);
    }
    #endregion
  }

  /// <summary>
  /// Same as <see cref="DynValue"/> but referencing a text channel as source.
  /// </summary>
  public class DynValueText : DynValue
  {
    #region Constructors
    /// <summary>
    /// Text shown for the value. It comes from a text channel, or from currentValue formatted with
    /// "g" for other channels.
    /// </summary>
    protected string currentText;
    protected string defaultText;

    public DynValueText()
    {
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Also resets the text to defaultText, in addition to the numeric reset done by the base.
    /// </summary>
    protected override void ClearChannel(IDataProvider2 dataProvider)
    {
      base.ClearChannel(dataProvider);
      currentText = defaultText;
    }

    /// <summary>
    /// Has three cases. A text channel sets only the text, reading at long.MaxValue when
    /// advanceInfos is null, or else at the raw advance time with no fallback to the range end. A
    /// null read keeps the old text. A numeric channel uses the base read and formats it in the
    /// current culture, so 2.5 becomes "2.5" or "2,5". No channel restores both defaults. The
    /// method reports a change in either field.
    /// </summary>
    public override bool UpdateValue(AdvanceInfo[] advanceInfos)
    {
      string oldtext = currentText;
      double oldvalue = currentValue;
      if (channel is ITextChannelInfo infotext && infotext.IsTextChannel)
      {
        var dataText = infotext.GetTextData();
        if (dataText != null)
        {
          currentText = dataText.GetValue(advanceInfos == null ? long.MaxValue : advanceInfos[channel.ProviderId].AdvanceTime);
          if (currentText == null)
            currentText = oldtext;
        }
      }
      else if (channel != null)
      {
        base.UpdateValue(advanceInfos);
        currentText = currentValue.ToString("g");
      }
      else
      {
        currentValue = defaultValue;
        currentText = defaultText;
      }

      return (currentText != oldtext || currentValue != oldvalue);
    }

    /// <summary>
    /// Same cases as the array overload, but a text channel is read directly at timeRef. The
    /// numeric path goes through the base two-entry advance array.
    /// </summary>
    public override bool UpdateValue(long timeRef)
    {
      string oldtext = currentText;
      double oldvalue = currentValue;
      if (channel is ITextChannelInfo infotext && infotext.IsTextChannel)
      {
        var dataText = infotext.GetTextData();
        if (dataText != null)
        {
          currentText = dataText.GetValue(timeRef);
          if (currentText == null)
            currentText = oldtext;
        }
      }
      else if (channel != null)
      {
        base.UpdateValue(timeRef);
        currentText = currentValue.ToString("g");
      }
      else
      {
        currentValue = defaultValue;
        currentText = defaultText;
      }

      return (currentText != oldtext || currentValue != oldvalue);
    }

    public bool ApplyConfiguration(DynValueTextSettings settings, IDataProvider2 dataProvider, AdvanceInfo[] advanceInfos)
    {
      // Set before ApplyConfigurationHelp, so the overridden ClearChannel it may call resets the
      // text to the new default.
      defaultText = settings.DefaultText;
      ApplyConfigurationHelp(settings, ref dataProvider);
      return UpdateValue(advanceInfos);
    }

    public bool ApplyConfiguration(DynValueTextSettings settings, IDataProvider2 dataProvider, long timeRef)
    {
      defaultText = settings.DefaultText;
      ApplyConfigurationHelp(settings, ref dataProvider);
      return UpdateValue(timeRef);
    }

    public string CurrentText { get { return currentText; } set { currentText = value; } }

    #endregion
  }
}
