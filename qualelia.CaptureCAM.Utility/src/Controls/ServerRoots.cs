/*
 * Holds the outcome of listing server roots: a success flag and the root items.
 */
using System.Collections.Generic;

namespace qualelia.CaptureCAM.Utility.Controls
{
    public class ServerRoots
    {
        public bool Succeeded { get; set; }
        public List<ServerBrowseItem> Roots { get; set; }
    }
}
