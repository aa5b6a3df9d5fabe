/*
 * Starts the desk by running the Dashboard form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace StrategyAlertsDesk
{
   static class Program
   {
      [STAThread]
      static void Main()
      {
         Application.Run(new Dashboard());
      }
   }
}
