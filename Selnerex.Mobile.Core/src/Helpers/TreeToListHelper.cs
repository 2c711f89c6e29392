/*
 * Flattens a tree of Part objects into one list in depth-first pre-order and strips each node's
 * Children, so the result has no nesting.
 */
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.Helpers
{
    public static class TreeToListHelper
    {
        /// <summary>
        /// Convert tree project to list.
        /// </summary>
        /// <param name="parts"></param>
        /// <returns></returns>
        public static List<Part> TreeToList(List<Part> parts)
        {
            var items = new List<Part>();
            foreach (var item in parts)
            {
                var it = item.Children;
                // Children is cleared on the caller's own Part objects, so the input tree is taken
                // apart while it is read.
                item.Children = null;
                if (it != null && it.Any())
                {
                    items.Add(item);

                    // The recursive call places the whole subtree right after its parent, e.g.
                    // A{B{C},D} gives A, B, C, D.
                    items.AddRange(TreeToList(it.ToList()));
                }
                else
                {
                    items.Add(item);
                }
            }

            return items;
        }
    }
}
