/*
 * Carries one contact together with fields of the account it belongs to, as plain get/set
 * properties with no logic. PaymentGateway.GetContact returns it to the payment page, which reads
 * the e-mail, first name and account number to fill the payment row. Each property marked with
 * both JsonIgnore and IgnoreDataMember is left out of Newtonsoft JSON and data-contract
 * serialization. Only nine members appear in serialized output: ContactId, Contact_FirstName,
 * Contact_LastName, Contact_MobilePhone, Contact_Email, IsIndividual, Contact_CivilID,
 * Contact_StateCode and AccountId.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace SolsaRa.DTO_s
{
    public class PaymentContactDTO
    {
        public Guid ContactId { get; set; }
        /// <summary>
        /// Each attribute pair covers only the property declared right after it, and the blank line
        /// below does not end its reach, so Contact_Salutation is the member excluded here.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]

        public string Contact_Salutation { get; set; }
        /// <summary>
        /// Serialized; the payment page uses "-NA-" as the requestor name when this is null or
        /// empty.
        /// </summary>
        public string Contact_FirstName { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_MiddleName { get; set; }
        public string Contact_LastName { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]

        public string Contact_ArabicNameFirst { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_ArabicNameMiddle { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_ArabicNameLast { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_JobTitle { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_ArabicJobTitle { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_PositionLevel { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_StillInJob { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_BusinessPhone { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_HomePhone { get; set; }
        /// <summary>
        /// One of the few contact details kept in serialized output; the phones above it and the
        /// fax below it are excluded.
        /// </summary>
        public string Contact_MobilePhone { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_Fax { get; set; }
        /// <summary>
        /// Serialized and used as the payer e-mail; an empty or null value is replaced by
        /// "Not@Specified" before it is stored in the payment row.
        /// </summary>
        public string Contact_Email { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_AddressName { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_ZIP_PostalCode { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_Country { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_AdditionalInfo { get; set; }
        /// <summary>
        /// Excluded from serialization, so when an instance comes from Newtonsoft deserialization
        /// this stays false whatever the JSON holds.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public bool IsPrimaryContact { get; set; }
        /// <summary>
        /// Unlike IsPrimaryContact above, this flag is serialized.
        /// </summary>
        public bool IsIndividual { get; set; }
        public string Contact_CivilID { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_AddressGovernorate { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Contact_AddressArea { get; set; }
        public string Contact_StateCode { get; set; }
        /// <summary>
        /// Last serialized member; every account field below it is excluded.
        /// </summary>
        public Guid AccountId { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Name { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string ArabicCompanyName { get; set; }
        /// <summary>
        /// Excluded from serialization, yet the payment page reads it in memory as the customer
        /// reference and falls back to "-NA-"; it never shows in the JSON logged for the contact.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string Account_No { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string Authentication_Code { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyEmail { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyMainPhone { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyOtherPhone { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyFax { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyWebsite { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AccountStatus { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyType { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AccountType { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyAddressName { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyAddressCity { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyPOBoxNo { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyPostalCode { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyAdditionalInfo { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AuthorizedContactId { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AuthorizedContactName { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AccountTypeCode { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string AccountStatusCode { get; set; }
        /// <summary>
        /// Held as text rather than a number, so any arithmetic on it needs parsing first.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string TotalBalance { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CurrencyCode { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyTypeCode { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyAddressGovernorate { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyAddressArea { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CompanyERPNo { get; set; }
        /// <summary>
        /// An int that defaults to 0 when unset, as bls_permitservicerequestID below does.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public int CustomerClass { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string CommercialRegNo { get; set; }
        [JsonIgnore]
        [IgnoreDataMember]
        public string bls_permitservicerequest { get; set; }

        [JsonIgnore]
        [IgnoreDataMember]
        public int bls_permitservicerequestID { get; set; }
    }
}
