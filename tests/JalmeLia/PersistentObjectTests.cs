/*
 * A nested Customer registers plain, range and membership fields through AddField. The tests read
 * those fields back by name through the indexer. They check null and dirty tracking,
 * required-field validation, and that range and membership fields throw on bad values while
 * keeping the previous value.
 */
using System;
using System.Collections;
using JalmeLia;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    public class PersistentObjectTests
    {
        class Customer : PersistentObject
        {
            public Customer()
            {
                AddField(new PersistentField("Name", true, false, EDataType.eVarChar));
                // The trailing "none" is a default, so Notes starts non-null, unlike Name.
                AddField(new PersistentField("Notes", false, false, EDataType.eVarChar, "none"));
                // The bounds 0 and 150 are inclusive: 150 is accepted, while 151 and -1 throw.
                AddField(new PersistentRangeField("Age", true, false, EDataType.eInteger, 0, 150));
                // Only "A" and "B" are allowed, and "A" is the starting value.
                AddField(new PersistentMembershipField("Kind", false, false, EDataType.eVarChar, new ArrayList { "A", "B" }, "A"));
            }
        }

        [Fact]
        public void FieldsTrackValueNullAndDirty()
        {
            var c = new Customer();
            // Defaults assigned in the constructor do not make the object dirty.
            Assert.False(c.Dirty);
            Assert.True(c["Name"].Null);
            Assert.False(c["Notes"].Null);
            c["Name"].Value = "Ann";
            Assert.False(c["Name"].Null);
            Assert.True(c.Dirty);
            // Clearing Dirty on the object clears each field's Dirty flag too.
            c.Dirty = false;
            Assert.False(c["Name"].Dirty);
            // An unknown field name yields null rather than throwing.
            Assert.Null(c["Unknown"]);
        }

        [Fact]
        public void RequiredFieldsAreReportedTogether()
        {
            var c = new Customer();
            // One plain Exception names every missing required field (both Name and Age) instead
            // of stopping at the first.
            var ex = Assert.Throws<Exception>(() => c.ValidateRequiredFields());
            Assert.Contains("Name", ex.Message);
            Assert.Contains("Age", ex.Message);
            c["Name"].Value = "Ann";
            c["Age"].Value = 30;
            c.ValidateRequiredFields();
        }

        [Fact]
        public void RangeFieldRejectsOutOfRangeAndKeepsOldValue()
        {
            var c = new Customer();
            c["Age"].Value = 150;
            Assert.Throws<Exception>(() => c["Age"].Value = 151);
            Assert.Throws<Exception>(() => c["Age"].Value = -1);
            // The rejected assignments left the earlier 150 in place.
            Assert.Equal(150, c["Age"].Value);
            // On a varchar field with bounds 3 and null, a three-character value passes and a
            // four-character one throws.
            var name = new PersistentRangeField("Code", false, false, EDataType.eVarChar, 3, null);
            name.Value = "abc";
            Assert.Throws<Exception>(() => name.Value = "abcd");
        }

        [Fact]
        public void MembershipFieldAcceptsOnlyMembers()
        {
            var c = new Customer();
            c["Kind"].Value = "B";
            // "C" is not in the member list, so it throws and the field keeps "B".
            Assert.Throws<Exception>(() => c["Kind"].Value = "C");
            Assert.Equal("B", c["Kind"].Value);
        }
    }
}
