/*
 * Web view contract that loads HTML or reloads, runs JavaScript, and tracks a start time and
 * touched flag.
 */
using System;

namespace SymeMex
{
    interface IHybridWebView
    {
        void LoadHtml(string html, string baseUri);
        void Reload();

        DateTime StartTime { get; set; }
        bool Touched { get; set; }
        void ResetStartTime();
        void RunJavascript(string javascript, bool? bTouched);
    }
}
