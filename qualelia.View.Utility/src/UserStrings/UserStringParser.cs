/*
 * Expands %n, %u, %c1 and %c2 in a title or unit text into the channel's name, unit and two
 * comments. Both public methods share this logic. The scan copies text between markers, turns each
 * recognized code into a numbered format item and collects the channel values in order.
 * string.Format then joins them, and any exception returns the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using qualelia.Client.Data;

namespace qualelia.View.Utility.UserStrings
{
    public static class UserStringParser
    {
        public static string ParseCustomUnit(string value, IChannelInfo channelInfo)
        {
            return ParseUserString(value, channelInfo);
        }

        public static string ParseCustomTitle(string value, IChannelInfo channelInfo)
        {
            return ParseUserString(value, channelInfo);
        }

        private static string ParseUserString(string value, IChannelInfo channelInfo)
        {
            try
            {
                // Without channel info or a channel, the text is returned unexpanded.
                if (channelInfo == null)
                    return value;
                var channel = channelInfo.Channel;
                if (channel == null)
                    return value;

                var args = new List<string>();
                var result = new StringBuilder();
                int start = 0;
                for (int i = value.IndexOf('%', start); i >= 0 && start < value.Length; i = value.IndexOf('%', start))
                {
                    // A % as the last character cannot start a code; the tail copy below keeps it.
                    if (i == value.Length - 1)
                        break;

                    //not recognized user strings are shown as they are
                    if (start != i)
                    {
                        result.Append(value.Substring(start, i - start));
                    }
                    string lookupResult = null;

                    int increment = 0;
                    switch (value[i + 1])
                    {
                        case 'n':
                            lookupResult = (channel.Name) ?? string.Empty;
                            increment = 2;
                            break;
                        case 'u':
                            lookupResult = channel.Unit ?? string.Empty;
                            increment = 2;
                            break;
                        case 'c':
                            // %c needs a following 1 or 2; otherwise increment stays 0 and the %
                            // is kept as text.
                            if (i + 2 <= value.Length - 1)
                            {
                                if (value[i + 2] == '1')
                                {
                                    lookupResult = channel.Comment1 ?? string.Empty;
                                    increment = 3;
                                }
                                else if (value[i + 2] == '2')
                                {
                                    lookupResult = channel.Comment2 ?? string.Empty;
                                    increment = 3;
                                }
                            }
                            break;
                    }
                    // The item index is args.Count before the Add, so values line up: "%n [%u]"
                    // with name Speed and unit km/h becomes "{0} [{1}]" and formats to "Speed
                    // [km/h]".
                    if (increment > 0)
                    {
                        result.Append('{');
                        result.Append(args.Count);
                        result.Append('}');
                        args.Add(lookupResult);
                        start = i + increment;
                    }
                    else
                    {
                        // An unknown code keeps the % and resumes after it, so the next character
                        // is copied as ordinary text.
                        result.Append(value[i]);
                        start = i + 1;
                    }

                    // With fewer than two characters left, no code can follow; the remainder is
                    // appended after the loop.
                    if (start >= value.Length - 1)
                        break;
                }

                if (start < value.Length)
                {
                    result.Append(value.Substring(start));
                }
                // Channel values are passed as arguments, so braces in them are not parsed. A
                // brace in the input itself makes Format throw, and the catch then returns the
                // input.
                return string.Format(result.ToString(), args.ToArray());
            }
            catch (Exception)
            {
                return value;
            }
        }
    }
}
