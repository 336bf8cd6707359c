/*
 * Event handler signature with a sender and plain EventArgs, carrying no payload.
 */
using System;

namespace LorreLor.TreeSystem
{
    public delegate void ChildNodesUpdatedHandler(object sender, EventArgs e);
}
