using System.Collections.Generic;
using System.Linq;
using BIT.Core.App.Wrapper;
using Xunit;

// The undo history is one shared instance, so tests must not record into it at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BIT.Tests.Wrapper
{
    public class ModelWrapperTests
    {
        public class Item { public string Name { get; set; } public List<uint> Ids { get; set; } = new List<uint>(); public List<Item> Children { get; set; } = new List<Item>(); }

        public class ItemWr : ModelWrapper<Item>
        {
            public ItemWr(Item model) : base(model) { }
            public string Name { get => GetValue<string>(); set => SetValue(value); }
            public bool NameIsChanged => GetIsChanged();
            public string NameOriginalValue => GetOriginalValue<string>();
            public ChangeValueCollection<uint> Ids { get; private set; }
            public ChangeTrackingCollection<ItemWr> Children { get; private set; }
            protected override void InitializeCollectionProperties(Item model)
            {
                Ids = new ChangeValueCollection<uint>(model.Ids);
                RegisterValueCollection(Ids, model.Ids);
                Children = new ChangeTrackingCollection<ItemWr>(model.Children.Select(c => new ItemWr(c)));
                RegisterCollection(Children, model.Children);
            }
        }

        [Fact]
        public void TracksChangesAndUndoesBatchAsOneStep()
        {
            var wr = new ItemWr(new Item { Name = "a" });
            wr.ResetUndoRedo();
            wr.Name = "b";
            Assert.True(wr.IsChanged && wr.NameIsChanged);
            Assert.Equal("a", wr.NameOriginalValue);

            wr.UndoRedoBeginBatch();
            wr.Ids.AddRange(new uint[] { 1, 2 });
            wr.Children.Add(new ItemWr(new Item { Name = "c" }));
            wr.Children[0].Name = "d";
            wr.UndoRedoEndBatch();
            Assert.Equal(new uint[] { 1, 2 }, wr.Model.Ids);
            Assert.Equal("d", wr.Model.Children[0].Name);

            wr.Undo();
            Assert.Empty(wr.Model.Ids);
            Assert.Empty(wr.Model.Children);
            Assert.Equal("b", wr.Name);
            wr.Redo();
            Assert.Equal(new uint[] { 1, 2 }, wr.Model.Ids);
            Assert.Equal("d", wr.Model.Children.Single().Name);

            wr.AcceptChanges();
            Assert.False(wr.IsChanged);
            wr.Children[0].Name = "e";
            Assert.True(wr.IsChanged);
        }
    }
}
