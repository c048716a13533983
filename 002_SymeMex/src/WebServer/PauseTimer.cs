/*
 * Pauses a shared timer by counting holders in Locator.Survey.TimerPauseCount, either through a
 * using block or through the Pause and Continue calls; it reads as paused while the count is above
 * zero, so nested pauses stack.
 */
using static SolvaTix.Utils;
using System;

namespace WebServer
{
    public class PauseTimer : IDisposable
    {
        public PauseTimer() 
        {
            Locator.Survey.TimerPauseCount += 1;
        }

        public void Dispose()
        {
            Locator.Survey.TimerPauseCount -= 1;
        }

        public static void Pause()
        {
            Locator.Survey.TimerPauseCount += 1;
        }
        public static void Continue()
        {
            // The count never goes below zero here.
            if(Locator.Survey.TimerPauseCount > 0) Locator.Survey.TimerPauseCount -= 1;
        }

        public static bool GetPaused()
        {
            return Locator.Survey.TimerPauseCount > 0;
        }
    }
}
