/*
 * Declares the Action and Direction enums and a callback that receives a field index, direction,
 * selection and action.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    enum Action { None, Trim, Home, End };

    enum Direction { Forward, Reverse };


    delegate void CedeFocusHandler(int fieldIndex, Direction direction, Selection selection, Action action);
}
