namespace qualelia.Logging
{
    /// <summary>
    /// Severity of a log event; a logger writes the events whose ID is at least its own level's ID.
    /// </summary>
    public sealed class Level
    {
        public static readonly Level All = new Level(0, "ALL");
        public static readonly Level Debug = new Level(1, "DEBUG");
        public static readonly Level Info = new Level(4, "INFO");
        public static readonly Level Warning = new Level(5, "WARNING");
        public static readonly Level Exception = new Level(6, "EXCEPTION");

        private Level(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
