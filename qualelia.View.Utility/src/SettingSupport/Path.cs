namespace qualelia.View.Utility.SettingSupport
{
    /// <summary>A file or folder path setting; equal when the path texts are equal.</summary>
    public class Path
    {
        public Path(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override bool Equals(object obj) => obj is Path p && p.Value == Value;

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        public override string ToString() => Value;
    }
}
