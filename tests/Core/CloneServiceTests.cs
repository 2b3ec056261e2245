/*
 * Tests of the deep-copy extension Copy, of the reference equality comparer and of
 * CloneService.CopySamePublicProperties. The copy tests change the copy and check that the source
 * stays as it was. They also check that shared and cyclic references point to the copy's own
 * objects and that event handlers are not carried over.
 */
using System;
using System.Collections.Generic;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Core
{
    public class CloneServiceTests
    {
        /// <summary>
        /// A node that points at itself both through a field and from a list, and that has an
        /// event, so that cycles and handlers can be checked.
        /// </summary>
        private class Node
        {
            public Node Next;
            public List<Node> All = new List<Node>();
            public event EventHandler Changed;
            public bool HasHandlers => Changed != null;
        }

        [Fact]
        public void DeepCopyIsIndependent()
        {
            var steel = new SectionMaterial { Elastic_modulus = 200 };
            var def = new SectionDefinition { SectionServiceTests.Rect(steel, 0, 0, 1, 1), SectionServiceTests.Rect(steel, 2, 0, 3, 1) };
            def.Name = "d";
            var copy = def.Copy();

            copy[0].Material.Elastic_modulus = 1;
            copy.Translate(5, 0);
            Assert.Equal(200, def[0].Material.Elastic_modulus);
            Assert.Equal(0, def.GetXmin());
            Assert.Equal("d", copy.Name);
            // Both source contours share one material object, and the copy's two contours share
            // one copied material rather than getting two.
            Assert.Same(copy[0].Material, copy[1].Material);
            Assert.Equal(5, copy.GetXmin());
        }

        [Fact]
        public void DeepCopyKeepsCyclesAndDropsHandlers()
        {
            var a = new Node();
            a.Next = a;
            a.All.Add(a);
            a.Changed += (s, e) => { };
            var b = a.Copy();
            Assert.NotSame(a, b);
            Assert.Same(b, b.Next);
            Assert.Same(b, b.All[0]);
            Assert.False(b.HasHandlers);
        }

        /// <summary>
        /// Equality and hash follow Value, so a hash set with default comparison would no longer
        /// find the key after Value changes.
        /// </summary>
        private class Keyed
        {
            public int Value;
            public override bool Equals(object obj) => obj is Keyed k && k.Value == Value;
            public override int GetHashCode() => Value;
        }

        [Fact]
        public void ReferenceComparerFindsAKeyChangedAfterAdding()
        {
            var key = new Keyed { Value = 1 };
            var visited = new HashSet<object>(new BIT.Core.Domain.ReferenceEqualityComparer()) { key };
            key.Value = 2;
            // With the reference comparer, the key is still found after its Value goes from 1 to
            // 2, while an equal but distinct object is not found.
            Assert.Contains(key, visited);
            Assert.DoesNotContain(new Keyed { Value = 2 }, visited);
        }

        [Fact]
        public void CopySamePublicPropertiesCopiesByNameAndSkipsNullSource()
        {
            var target = new SectionMaterial { Name = "t", Elastic_modulus = 1 };
            CloneService.CopySamePublicProperties(new Point(3, 4), target);
            CloneService.CopySamePublicProperties(null, target);
            // The end state shows Name and Elastic_modulus taken from the anonymous object and Id
            // still 0, because the string Id does not match the uint property.
            CloneService.CopySamePublicProperties(new { Name = "s", Elastic_modulus = 2.0, Id = "wrong type" }, target);
            Assert.Equal(("s", 2.0, 0u), (target.Name, target.Elastic_modulus, target.Id));
        }
    }
}
