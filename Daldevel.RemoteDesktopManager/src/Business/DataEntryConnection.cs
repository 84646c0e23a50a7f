/*
 * Holds the settings of a data entry: a list of type infos, each pairing a DataEntryConnectionType
 * with a sub type string, plus web, credit card, crypto wallet and door code fields. Door codes
 * are the only data with behaviour. GetDataEntryDoorCodeValues hands out per-element copies made
 * by Clone, so a caller can edit those copies without changing the stored array until it assigns
 * them back to DoorCodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings of a data entry: its types, web address, credit card, crypto wallet and door codes.
    /// </summary>
    public partial class DataEntryConnection
    {
        public List<DataEntryConnectionTypeInfo> ConnectionTypeInfos { get; set; } = new List<DataEntryConnectionTypeInfo>();

        public string Url { get; set; } = string.Empty;

        public string CreditCardOwner { get; set; } = string.Empty;
        public string CreditCardType { get; set; } = string.Empty;
        public string CreditCardNumber { get; set; } = string.Empty;
        public string CreditCardValidFromMonth { get; set; } = string.Empty;
        public string CreditCardValidFromYear { get; set; } = string.Empty;
        public string CreditCardExpirationMonth { get; set; } = string.Empty;
        public string CreditCardExpirationYear { get; set; } = string.Empty;
        public string CreditCardSecurity { get; set; } = string.Empty;
        public string CreditCardPin { get; set; } = string.Empty;
        public string CreditCardPassword { get; set; } = string.Empty;
        public string CreditCardVerifiedBy { get; set; } = string.Empty;
        public string CreditCardSecureCode { get; set; } = string.Empty;
        public string CreditCardIssuingBank { get; set; } = string.Empty;
        public string CreditCardCustomerServicePhone { get; set; } = string.Empty;
        public string CreditCardInternationalServicePhone { get; set; } = string.Empty;

        /// <summary>
        /// PIN kept in clear by older versions; cleared once the card is saved again.
        /// </summary>
        public string UnsafeCreditCardPin { get; set; } = string.Empty;

        public bool CreditCardHideSensitive { get; set; }

        public DataEntryCryptocurrencyStorage CryptocurrencyStorage { get; set; } = new DataEntryCryptocurrencyStorage();

        /// <summary>
        /// Starts as an empty array rather than null, but the setter still accepts null, which
        /// GetDataEntryDoorCodeValues treats the same as empty.
        /// </summary>
        public DataEntryDoorCodeValue[] DoorCodes { get; set; } = new DataEntryDoorCodeValue[0];

        /// <summary>
        /// Copies of the door codes, so an edit stays off the entry until it is saved.
        /// </summary>
        public DataEntryDoorCodeValue[] GetDataEntryDoorCodeValues()
        {
            // With DoorCodes null the result is an empty array. With two codes the result holds
            // two new objects, and reassigning DoorCode on either leaves the stored object
            // unchanged.
            return (this.DoorCodes ?? new DataEntryDoorCodeValue[0]).Select(code => code.Clone()).ToArray();
        }
    }

    public partial class DataEntryConnectionTypeInfo
    {
        public DataEntryConnectionType DataEntryConnectionType { get; set; }

        public string SubConnectionType { get; set; } = string.Empty;
    }

    /// <summary>
    /// Members take implicit values 0 to 4 in declaration order, so inserting one in the middle
    /// shifts the value of every member after it.
    /// </summary>
    public enum DataEntryConnectionType
    {
        Default,
        Web,
        CreditCard,
        CryptocurrencyColdStorage,
        DoorCode
    }

    public partial class DataEntryCryptocurrencyStorage
    {
        /// <summary>
        /// Private key in Wallet Import Format.
        /// </summary>
        public string PrivateKey { get; set; } = string.Empty;
    }

    public partial class DataEntryDoorCodeValue
    {
        public string DoorLocation { get; set; } = string.Empty;
        public string DoorCode { get; set; } = string.Empty;
        public bool IsProtected { get; set; }
        public string Note { get; set; } = string.Empty;

        /// <summary>
        /// A shallow copy, but every field is a string or a bool, so assigning a field on the copy
        /// never reaches the original.
        /// </summary>
        public DataEntryDoorCodeValue Clone() => (DataEntryDoorCodeValue)this.MemberwiseClone();
    }
}
