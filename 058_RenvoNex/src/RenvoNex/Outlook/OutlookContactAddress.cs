namespace RenvoNex.Outlook
{
    #region using statements

    using System.Web.Services;

    #endregion

    ///<summary>
    /// Address object in an Outlook contact.
    ///</summary>
    public sealed class OutlookContactAddress
    {
        private readonly OutlookAddressFactory addressHelper;
        private bool isMailingAddress;
        private string street;
        private string city;
        private string stateOrProvince;
        private string postalCode;
        private string country;
        private string countryCode;
        private string address;
        private string postOfficeBox;
        

        /// <summary>
        /// Initializes a new instance of the OutlookContactAddress class.
        /// </summary>
        public OutlookContactAddress() {
            this.IsMailingAddress = false;
            this.addressHelper = new OutlookAddressFactory(this);
        }

        ///<summary>
        /// Gets or sets a value indicating whether the address is a preferred mailing address.
        ///</summary>
        public bool IsMailingAddress
        {
            get{
                return this.isMailingAddress;
            }
            set{
                this.isMailingAddress = value;
            }
        }

        ///<summary>
        /// Gets or sets the street of a mailing address.
        ///</summary>
        public string Street
        {
            get{
                return this.street;
            }
            set{
                this.street = value;
            }
        }

        ///<summary>
        /// Gets or sets the city of a mailing address.
        ///</summary>
        public string City
        {
            get{
                return this.city;
            }
            set{
                this.city = value;
            }
        }

        ///<summary>
        /// Gets or sets the state of a mailing address.
        ///</summary>
        public string StateOrProvince
        {
            get{
                return this.stateOrProvince;
            }
            set{
                this.stateOrProvince = value;
            }
        }

        ///<summary>
        /// Gets or sets the postal code of a mailing address.
        ///</summary>
        public string PostalCode
        {
            get{
                return this.postalCode;
            }
            set{
                this.postalCode = value;
            }
        }

        ///<summary>
        /// Gets or sets the country of a mailing address.
        ///</summary>
        public string Country
        {
            get{
                return this.country;
            }
            set{
                this.country = value;
            }
        }

        ///<summary>
        /// Gets or sets the country code of a mailing address.
        ///</summary>
        public string CountryCode
        {
            get {
                return this.countryCode;
            }
            set {
                this.countryCode = value;
            }
        }

        ///<summary>
        /// Gets or sets the address of a mailing address.
        ///</summary>
        public string Address
        {
            get {
                return this.address;
            }
            set {
                this.address = value;
            }
        }

        ///<summary>
        /// Gets or sets the postofficebox of a mailing address.
        ///</summary>
        public string PostOfficeBox
        {
            get {
                return this.postOfficeBox;
            }
            set {
                this.postOfficeBox = value;
            }
        }

        internal OutlookAddressFactory OutlookAddressHelper {
            get{
                return this.addressHelper;
            }
        }
    }
}
