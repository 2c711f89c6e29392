/*
 * Recursive node for an asset tree: each node carries its methods and child nodes, plus properties
 * marked Ignore, which sqlite-net leaves out of table mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class DashboardDetailTreeForAppModel
    {
        public Guid? PlannedAssetId { get; set; }

        public Guid AssetId { get; set; }

        public Guid? ParentAssetId { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public int Order { get; set; }
      
        public List<DashboardDetailTreeMethodForAppModel> Methods { get; set; }

        public List<DashboardDetailTreeForAppModel> Childrens { get; set; }

        /// <summary>
        /// Calls Any on Childrens directly, so Childrens must be set: a null list throws, and an
        /// empty list gives false.
        /// </summary>
        [Ignore]
        public bool HasChildrens => Childrens.Any();

        [Ignore]
        public bool OpenChildrens { get; set; }

        /// <summary>
        /// Leaves always get the empty icon, whatever OpenChildrens holds; nodes with children get
        /// the open or closed icon.
        /// </summary>
        [Ignore]
        public string Icon
        {
            get
            {
                if (!HasChildrens)
                    return "tree_child_empty.svg";

                if (OpenChildrens)
                    return "tree_child_open.svg";

                return "tree_child_close.svg";
            }
        }
    }
}
