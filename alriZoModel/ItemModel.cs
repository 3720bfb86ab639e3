/*
 * Carries one item's data as a mutable object, and the [Serializable] attribute from System marks
 * it for runtime serialization. Each of its twelve private fields backs a get/set property that
 * passes values straight through without validation, so unset strings stay null, the ID stays 0
 * and the price stays 0m. Its members match Class_Item, except that the condition field is named
 * ItemState and the price is a decimal.
 */
using System;

namespace alriZo.Model
{
    /// <summary>
    /// 物品实体类
    /// </summary>
    [Serializable]
    public class ItemModel
    {
        #region 实体成员

        /// <summary>
        /// Acts as the item's numeric identifier; as a long it can hold values beyond the int
        /// range, and nothing here checks it for duplicates.
        /// </summary>
        private long _itemid;
        /// <summary>
        /// 物品编号
        /// </summary>
        public long ItemID
        {
            get { return _itemid; }
            set { _itemid = value; }
        }

        private string _itemtype;
        /// <summary>
        /// 物品类型
        /// </summary>
        public string ItemType
        {
            get { return _itemtype; }
            set { _itemtype = value; }
        }

        private string _itemname;
        /// <summary>
        /// 物品名称
        /// </summary>
        public string ItemName
        {
            get { return _itemname; }
            set { _itemname = value; }
        }

        private string _itemlocation;
        /// <summary>
        /// 物品图片
        /// </summary>
        public string ItemLocation
        {
            get { return _itemlocation; }
            set { _itemlocation = value; }
        }

        private string _iconlocation;
        /// <summary>
        /// 物品图标
        /// </summary>
        public string IconLocation
        {
            get { return _iconlocation; }
            set { _iconlocation = value; }
        }

        private string _itemdescription;
        /// <summary>
        /// 物品描述
        /// </summary>
        public string ItemDescription
        {
            get { return _itemdescription; }
            set { _itemdescription = value; }
        }

        private string _itemclass;
        /// <summary>
        /// 物品种类
        /// </summary>
        public string ItemClass
        {
            get { return _itemclass; }
            set { _itemclass = value; }
        }

        private string _itemedition;
        /// <summary>
        /// 物品版本
        /// </summary>
        public string ItemEdition
        {
            get { return _itemedition; }
            set { _itemedition = value; }
        }

        /// <summary>
        /// Kept as a string rather than a DateTime, so callers must agree on a format, and an
        /// invalid date is stored without complaint.
        /// </summary>
        private string _adddate;
        /// <summary>
        /// 发布日期
        /// </summary>
        public string AddDate
        {
            get { return _adddate; }
            set { _adddate = value; }
        }

        private string _itemstate;
        /// <summary>
        /// 新旧程度
        /// </summary>
        public string ItemState
        {
            get { return _itemstate; }
            set { _itemstate = value; }
        }

        private string _itemseason;
        /// <summary>
        /// 适用季节
        /// </summary>
        public string ItemSeason
        {
            get { return _itemseason; }
            set { _itemseason = value; }
        }

        /// <summary>
        /// A decimal holds base-ten prices exactly, so 19.90 stays 19.90 where a double would keep
        /// an approximation; negative values are not rejected.
        /// </summary>
        private decimal _itemprice;
        /// <summary>
        /// 物品价格
        /// </summary>
        public decimal ItemPrice
        {
            get { return _itemprice; }
            set { _itemprice = value; }
        }
        #endregion
    }
}
