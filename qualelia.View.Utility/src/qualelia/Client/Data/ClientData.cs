using System.Drawing;

// The host application's data interfaces, as this library calls them. The host implements them
// and hands them in through IViewHost3.GetService / IViewHost3.DataProvider.
namespace qualelia.Client.Data
{
    public enum ChannelType
    {
        None,
        Analog,
        Digital,
        Text
    }

    /// <summary>Names, images and kinds of the channel ids the host hands out.</summary>
    public interface IChannelIdParser
    {
        string GetDisplayName(string id);
        Image GetImage(string id);
        ChannelType GetChannelType(string id);
    }

    /// <summary>Name, unit and comments of a channel, as user strings show them (%n, %u, %c1, %c2).</summary>
    public interface IChannel
    {
        string Name { get; }
        string Unit { get; }
        string Comment1 { get; }
        string Comment2 { get; }
    }

    public struct TimeRange
    {
        public long Start;
        public long End;
    }

    public interface IChannelData
    {
        TimeRange AvailableTimeRange { get; }
        double GetDouble(long time);
    }

    public interface ITextChannelData
    {
        string GetValue(long time);
    }

    public interface IChannelInfo
    {
        string Id { get; }
        IChannel Channel { get; }
    }

    public interface IChannelInfo2 : IChannelInfo
    {
        /// <summary>Index into the AdvanceInfo array of the provider that delivers the channel.</summary>
        int ProviderId { get; }
        IChannelData Data { get; }
    }

    public interface IChannelInfo3 : IChannelInfo2
    {
    }

    public interface ITextChannelInfo
    {
        bool IsTextChannel { get; }
        ITextChannelData GetTextData();
    }

    /// <summary>Time up to which one data provider has advanced.</summary>
    public class AdvanceInfo
    {
        public AdvanceInfo(long advanceTime)
        {
            AdvanceTime = advanceTime;
        }

        public long AdvanceTime { get; }
    }

    public interface IDataProvider
    {
        bool IsDigital(string id);
        IChannelInfo[] AddReferences(string[] ids);
        void BeginRemoveReferences();
        void RemoveReferences(string[] ids);
        void EndRemoveReferences();
    }

    public interface IDataProvider2 : IDataProvider
    {
        void AddReferencesEx(string[] ids, out IChannelInfo2[] infos);
    }

    public interface IDataProvider3 : IDataProvider2
    {
        void AddReferencesEx(string[] ids, out IChannelInfo3[] infos);
    }
}
