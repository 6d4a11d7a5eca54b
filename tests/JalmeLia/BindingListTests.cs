/*
 * Exercises the change tracking, sorting, searching and DataSet export of TDBindingList and
 * Collection, plus the ordering rules of AttributeComparer. It uses a small Order/Line pair of
 * persistent objects. Sample builds three orders where only order 2 has IsNew set, and the tests
 * rely on that split. Removing or clearing an item with IsNew false records it in
 * MarkedDeletedItems. Removing a new item only drops it from the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using JalmeLia;
using Xunit;

namespace TierDeveloper.Tests.JalmeLia
{
    /// <summary>
    /// Child type: OrderId is declared as a reference key to Order.Id, which lets ToDataSet link
    /// Line rows under their order.
    /// </summary>
    public class Line : PersistentObject
    {
        [PropertyOrder(1), ReferenceKey("Order", "Id")] public int OrderId { get; set; }
        [PropertyOrder(2)] public string Item { get; set; }
    }

    public class Order : PersistentObject
    {
        [PropertyOrder(1), PrimaryKey(true)] public int Id { get; set; }
        [PropertyOrder(2)] public string Name { get; set; }
        [PropertyOrder(3)] public int? Age { get; set; }
        /// <summary>
        /// ToDataSet turns this list property into a nested relation named "Lines" rather than a
        /// column, so the Order table has only Id, Name and Age.
        /// </summary>
        [PropertyOrder(4)] public TDBindingList<Line> Lines { get; set; }
        public Order() { }
        /// <summary>
        /// Seeds exactly one Line per order with Item set to name + "-1", so order 3 ("c") owns the
        /// line "c-1" checked in the DataSet test.
        /// </summary>
        public Order(int id, string name, int? age, bool isNew)
        {
            Id = id; Name = name; Age = age; IsNew = isNew;
            Lines = new TDBindingList<Line>();
            Lines.Add(new Line { OrderId = id, Item = name + "-1" });
        }
    }

    public class BindingListTests
    {
        /// <summary>
        /// Orders are id 1 "b" age 30 stored, id 2 "a" age null new, and id 3 "c" age 20 stored.
        /// Only order 2 is added with the extra true argument, which is why MarkedAddedItems holds
        /// one item.
        /// </summary>
        static TDBindingList<Order> Sample()
        {
            var list = new TDBindingList<Order>();
            list.Add(new Order(1, "b", 30, false));
            list.Add(new Order(2, "a", null, true), true);
            list.Add(new Order(3, "c", 20, false));
            return list;
        }

        [Fact]
        public void RemovalsOfStoredItemsAreTrackedAsDeleted()
        {
            var list = Sample();
            Assert.Single(list.MarkedAddedItems);
            // list[1] is order 2, which is new, so its removal is not tracked. RemoveAt(0) then
            // removes stored order 1 and order 3 shifts to index 0.
            list.Remove(list[1]);
            Assert.Empty(list.MarkedDeletedItems);
            list.RemoveAt(0);
            Assert.Single(list.MarkedDeletedItems);
            Assert.Equal(1, ((Order)list.MarkedDeletedItems[0]).Id);
            Assert.Equal(3, list[0].Id);
        }

        [Fact]
        public void ClearTracksTheStoredItemsAsDeleted()
        {
            var list = Sample();
            // Clear records the stored orders 1 and 3 in list order and skips new order 2.
            list.Clear();
            Assert.Equal(new object[] { 1, 3 }, Array.ConvertAll(list.MarkedDeletedItems.ToArray(), o => (object)((Order)o).Id));
            var c = new Collection();
            // Order 5 is added without the flag but has IsNew set, so Clear leaves it out;
            // tracking depends on IsNew, not on how the item was added.
            c.Add(new Order(4, "d", 1, false));
            c.Add(new Order(5, "e", 1, true));
            c.Clear();
            Assert.Single(c.MarkedDeletedItems);
        }

        [Fact]
        public void SortsByNameByDirectionAndThroughBindingList()
        {
            var list = Sample();
            // Name ascending gives a, b, c, which is ids 2, 1, 3.
            list.Sort("Name");
            Assert.Equal(new[] { 2, 1, 3 }, Array.ConvertAll(list.ToArray(), o => o.Id));
            // Age descending gives 30, 20, null (ids 1, 3, 2), so a null age sorts after every
            // value when descending and before every value when ascending.
            list.Sort("Age", "DESC");
            Assert.Equal(new[] { 1, 3, 2 }, Array.ConvertAll(list.ToArray(), o => o.Id));
            IBindingList bl = list;
            bl.ApplySort(TypeDescriptor.GetProperties(typeof(Order))["Age"], ListSortDirection.Ascending);
            Assert.True(bl.IsSorted);
            Assert.Equal(new[] { 2, 3, 1 }, Array.ConvertAll(list.ToArray(), o => o.Id));
        }

        [Fact]
        public void FindsByPredicateAndByProperty()
        {
            var list = Sample();
            // Find returns the first match. FindAll with "Age null or over 25" matches order 1
            // (30) and order 2 (null).
            Assert.Equal(3, list.Find(o => o.Name == "c").Id);
            Assert.Equal(2, list.FindAll(o => o.Age == null || o.Age > 25).Count);
            IBindingList bl = list;
            Assert.True(bl.SupportsSearching);
            // The IBindingList Find returns an index: "a" sits at index 1, and -1 means no row
            // matched.
            Assert.Equal(1, bl.Find(TypeDescriptor.GetProperties(typeof(Order))["Name"], "a"));
            Assert.Equal(-1, bl.Find(TypeDescriptor.GetProperties(typeof(Order))["Name"], "z"));
        }

        [Fact]
        public void ToDataSetBuildsKeyedTablesAndNestedRelation()
        {
            // Each type becomes a table named after it with columns in PropertyOrder order. Order
            // 2's null Age is stored as DBNull in row 1. The Line table holds one row per order.
            DataSet ds = Sample().ToDataSet(true);
            DataTable orders = ds.Tables["Order"];
            Assert.Equal(new[] { "Id", "Name", "Age" }, new[] { orders.Columns[0].ColumnName, orders.Columns[1].ColumnName, orders.Columns[2].ColumnName });
            Assert.Equal(3, orders.Rows.Count);
            Assert.Equal(DBNull.Value, orders.Rows[1]["Age"]);
            Assert.Equal(3, ds.Tables["Line"].Rows.Count);
            DataRelation rel = ds.Relations["Lines"];
            Assert.True(rel.Nested);
            Assert.Equal("c-1", orders.Rows[2].GetChildRows(rel)[0]["Item"]);
        }

        [Fact]
        public void AttributeComparerBreaksTiesAndOrdersNullsFirst()
        {
            // Name ascending decides first and Age descending breaks ties. Comparing x ("a", 5)
            // with ("a", 3) falls to the tie-breaker, where 5 comes first in descending order.
            var cmp = new AttributeComparer<Order>();
            cmp.AddAttribute("Name");
            cmp.AddAttribute("Age", CompareOrder.Descending);
            var x = new Order(1, "a", 5, true);
            Assert.True(cmp.Compare(x, new Order(2, "a", 3, true)) < 0);
            Assert.True(cmp.Compare(x, new Order(2, "b", 9, true)) < 0);
            // A null object, and an object with a null Name, both sort before a filled one.
            Assert.True(cmp.Compare(null, x) < 0);
            Assert.True(cmp.Compare(new Order(3, null, 1, true), x) < 0);
        }

        [Fact]
        public void CollectionTracksDeletesOfStoredItemsOnly()
        {
            var c = new Collection();
            var stored = new Order(1, "a", 1, false);
            c.Add(stored);
            c.Add(new Order(2, "b", 1, true), true);
            // The second Remove of the same item adds no duplicate entry to MarkedDeletedItems.
            c.Remove(stored);
            c.Remove(stored);
            // Index 0 now holds the new order 2. Removing it is not recorded as a delete and does
            // not clear its added mark, so MarkedAddedItems stays at one.
            c.RemoveAt(0);
            Assert.Equal(new object[] { stored }, c.MarkedDeletedItems.ToArray());
            Assert.Single(c.MarkedAddedItems);
            Assert.Equal(0, c.Count);
        }
    }
}
