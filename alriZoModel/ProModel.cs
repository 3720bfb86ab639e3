/*
 * Carries one product record as plain get/set properties over private fields, with no validation
 * or computed values. The record covers identifiers, naming and pricing data, classification and
 * status strings, edition details, an icon location and a flag. Each getter returns exactly what
 * the last setter stored.
 */
using System;

namespace alriZo.Model
{
   /// <summary>
   /// Runtime serialization of this type stores each private backing field by name, so renaming a
   /// field stops data written earlier from reading back.
   /// </summary>
   [Serializable]
   public  class ProModel
    {
        public long ProID
        {
            get { return _ProID; }
            set { _ProID = value; }
        }
        private long _ProID;

        /// <summary>
        /// String properties default to null rather than empty, so readers should expect null on a
        /// new instance.
        /// </summary>
        public string ProName
        {
            get { return _ProName; }
            set { _ProName = value; }
        }
        private string _ProName;

        public string ProDescription
        {
            get { return _ProDescription; }
            set { _ProDescription = value; }
        }
        private string _ProDescription;

        /// <summary>
        /// Decimal keeps the price exact in base ten, so 0.1 plus 0.2 gives exactly 0.3 without the
        /// rounding drift a double would show.
        /// </summary>
        public decimal ProPrice
        {
            get { return _ProPrice; }
            set { _ProPrice = value; }
        }
        private decimal _ProPrice;

        public long SubjectID
        {
            get { return _SubjectID; }
            set { _SubjectID = value; }
        }
        private long _SubjectID;

        public string ProType
        {
            get { return _ProType; }
            set { _ProType = value; }
        }
        private string _ProType;

        public string ProClass
        {
            get { return _ProClass; }
            set { _ProClass = value; }
        }
        private string _ProClass;

        public string ProSeasonal
        {
            get { return _ProSeasonal; }
            set { _ProSeasonal = value; }
        }
        private string _ProSeasonal;

        public string ProStatus
        {
            get { return _ProStatus; }
            set { _ProStatus = value; }
        }
        private string _ProStatus;

        /// <summary>
        /// Unlike the long ProID and SubjectID, this and PEProID are int, so assigning a long value
        /// here needs an explicit cast.
        /// </summary>
        public int PEdtID
        {
            get { return _PEdtID; }
            set { _PEdtID = value; }
        }
        private int _PEdtID;

        public int PEProID
        {
            get { return _PEProID; }
            set { _PEProID = value; }
        }
        private int _PEProID;

        public string IconLocation
        {
            get { return _IconLocation; }
            set { _IconLocation = value; }
        }
        private string _IconLocation;

        public string Edition
        {
            get { return _Edition; }
            set { _Edition = value; }
        }
        private string _Edition;

        public string PEdtDescription
        {
            get { return _PEdtDescription; }
            set { _PEdtDescription = value; }
        }
        private string _PEdtDescription;

        public string PEStatusValue
        {
            get { return _PEStatusValue; }
            set { _PEStatusValue = value; }
        }
        private string _PEStatusValue;

        /// <summary>
        /// Defaults to false, so a newly constructed product counts as not common until it is set.
        /// </summary>
        public bool IsCommonResource
        {
            get
            {
                return _IsCommonResource;
            }
            set
            {
                _IsCommonResource = value;
            }
        }
        private bool _IsCommonResource;
    }
 
}
