/*
 * Tests that EnumDictionary gives one entry per distinct value of an enum with an alias, and uses
 * the Description text where one is set.
 */
using System.ComponentModel;
using BIT.Core.Domain;
using Xunit;

namespace BIT.Tests.Core
{
    public class EnumDictionaryTests
    {
        private enum Mode
        {
            [Description("Выбор")]
            Select,
            Edit,
            Change = Edit
        }

        [Fact]
        public void GetValuesGivesOneEntryPerValue()
        {
            var values = new EnumDictionary<Mode>().GetValues();
            Assert.Equal(2, values.Count);
            Assert.Equal("Выбор", values[Mode.Select]);
        }
    }
}
