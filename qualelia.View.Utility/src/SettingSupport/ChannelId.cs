/*
 * Wraps one string identifier as a settings object, so it can be visited, compared, hashed and
 * cloned like any other setting.
 */
namespace qualelia.View.Utility.SettingSupport
{
    // data types used in settings

    public class ChannelId : Settings
    {
        private string value;

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public ChannelId()
        {
            Value = "";
        }

        public ChannelId(string value)
        {
            Value = value;
        }

        public override void VisitAll(Visitor visitor)
        {
            // Passing the backing field by ref lets a loading visitor replace the identifier in
            // place, while a saving visitor only reads it.
            visitor.Visit("ChannelId", ref value);
        }

        public override bool Equals(object obj)
        {
            // Equality and hashing both rest on Value alone, so equal strings mean equal keys.
            return (obj is ChannelId c) && Value.Equals(c.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public ChannelId Clone()
        {
            return new ChannelId(value);
        }
    }
}
