/*
 * Event data carrying one piece of log text for handlers.
 */
using System;

namespace Caldera.ShellHandler
{
  public class LogInfoEventArgs : EventArgs
  {
    public string Text { get; set; }
  }
}
