/*
 * Describes one registry key entry: its base key, path, bitness and category are fixed at
 * construction, along with optional subkey names. Subkeys stays null when none are passed, while
 * Values starts as an empty dictionary for callers to fill.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace qualelia.evriZa
{
    class RegKey
    {
        public BaseType BaseKeyType { get; private set; }

        public String Key { get; private set; }

        public Bitness Bitness { get; private set; }

        public Category Category { get; private set; }

        public List<string> Subkeys { get; private set; }

        public Dictionary<string, string> Values { get; private set; }

        public RegKey(BaseType baseType, String key, Bitness bitness, Category category, List<string> subkeys = null)
        {
            BaseKeyType = baseType;
            Key = key;
            Bitness = bitness;
            Category = category;
            Subkeys = subkeys;
            Values = new Dictionary<string, string>();
        }
    }
}
