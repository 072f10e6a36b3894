/*
 * Checks that EnglishContent reports its letter properties as changed when IsUpper flips, and that
 * a plain read raises nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using SolteRen;
using Xunit;

namespace SolteRen.Tests
{
    public class EnglishContentTests
    {
        [Fact]
        public void CaseToggleNotifiesTheLettersAndReadsRaiseNothing()
        {
            // The type is looked up by name through the assembly of MyTraceListener, and
            // CreateInstance with true also accepts a non-public constructor.
            Type tContent = typeof(MyTraceListener).Assembly.GetType("SolteRen.EnglishContent");
            INotifyPropertyChanged cContent = (INotifyPropertyChanged)Activator.CreateInstance(tContent, true);
            List<string> strChanged = new List<string>();
            cContent.PropertyChanged += (sender, e) => strChanged.Add(e.PropertyName);

            // A binding reads the letters; reading must not raise a change of its own.
            Assert.Equal("W", tContent.GetProperty("VK_W").GetValue(cContent));
            Assert.Empty(strChanged);

            // Switching to lower case must notify the letters as well, so bindings reread them.
            tContent.GetProperty("IsUpper").SetValue(cContent, false);
            Assert.Contains("IsUpper", strChanged);
            Assert.Contains("VK_A", strChanged);
            Assert.Contains("VK_W", strChanged);
            // After the toggle, VK_A returns "a" instead of upper case.
            Assert.Equal("a", tContent.GetProperty("VK_A").GetValue(cContent));
        }
    }
}
