using System;
using TierDeveloper.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>The rules the commands rest on: hard-coded parameter values resolved when a command runs.</summary>
    public class RuleTests
    {
        [Fact]
        public void TodayWithAnOffsetResolvesToADateForDateParameters()
        {
            Assert.Equal(DateTime.Today.AddDays(3), Common.ResolveParameter(new ParameterDescriptor(typeof(DateTime), "Today +3 days")));
            Assert.Equal(DateTime.Today, Common.ResolveParameter(new ParameterDescriptor(typeof(DateTime), "today")));
            Assert.Equal("today", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "today")));
        }

        [Fact]
        public void UserResolvesToTheMenuManagersLoggedInUser()
        {
            MenuManager menu = new MenuManager { LoggedInUser = "ann" };
            Assert.Equal("ann", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "$user"), menu));
            Assert.Equal("$user", Common.ResolveParameter(new ParameterDescriptor(typeof(string), "$user")));
        }
    }
}
