/*
 * Holds one item's record as a mutable data holder with twelve fields. Each field is exposed
 * through a get/set property that stores and returns the value with no checks, so null or empty
 * strings and negative numbers are kept exactly as given.
 */
namespace alriZo.Model
{
    //物品实体类
    public class Class_Item
    {
        /// <summary>
        /// Defaults to 0 until set; nothing in this class checks it for uniqueness.
        /// </summary>
        long _itemid;
        public long ItemID
        {
            get { return _itemid; }
            set { _itemid = value; }
        }
        string _itemtype;
        public string ItemType
        {
            get { return _itemtype; }
            set { _itemtype = value; }
        }
        string _itemname;
        public string ItemName
        {
            get { return _itemname; }
            set { _itemname = value; }
        }
        string _itemlocation;
        public string ItemLocation
        {
            get { return _itemlocation; }
            set { _itemlocation = value; }
        }
        string _iconlocation;
        public string IconLocation
        {
            get { return _iconlocation; }
            set { _iconlocation = value; }
        }
        string _itemdescription;
        public string ItemDescription
        {
            get { return _itemdescription; }
            set { _itemdescription = value; }
        }
        string _itemclass;
        public string ItemClass
        {
            get { return _itemclass; }
            set { _itemclass = value; }
        }
        string _itemedition;
        public string ItemEdition
        {
            get { return _itemedition; }
            set { _itemedition = value; }
        }
        /// <summary>
        /// The date is kept as a plain string, so its format is whatever the caller supplies, and
        /// no parsing or date ordering happens here.
        /// </summary>
        string _adddate;
        public string AddDate
        {
            get { return _adddate; }
            set { _adddate = value; }
        }
        string _itemstatus;
        public string ItemStatus
        {
            get { return _itemstatus; }
            set { _itemstatus = value; }
        }
        string _itemseason;
        public string ItemSeason
        {
            get { return _itemseason; }
            set { _itemseason = value; }
        }
        /// <summary>
        /// Stored as a double, so amounts such as 0.1 become binary approximations; ItemModel keeps
        /// the same value as a decimal instead.
        /// </summary>
        double _itemprice;
        public double ItemPrice
        {
            get { return _itemprice; }
            set { _itemprice = value; }
        }
    }
}
