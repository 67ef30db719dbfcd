/*
 * Holds one online-payment log entry as a flat set of get/set properties with no logic and no
 * serialization attributes, so serializers write and read every public member. Most fields are
 * strings kept as plain text, including dates and times such as ArDate, OrderCreationTime and
 * TxnAcquirerDate. Amounts use decimal, and the card expiry month and year use int. Only
 * LastUpdatedDate and LastLocationId are nullable. Other value-type members fall back to their
 * defaults when unset, such as 0 for amounts and DateTime.MinValue for PaymentDate.
 */
using System;

namespace SolsaRa.DTO_s
{
    /// <summary>
    /// Nothing here validates or links the fields; keeping, say, OrderAmount and TransactionAmount
    /// consistent rests with whoever fills the object.
    /// </summary>
    public class PaymentLogDTO2
    {
        /// <summary>
        /// The Ar-prefixed members from here down to ArTransactionIdentifier are all plain strings,
        /// so codes and flags keep leading zeros or letters exactly as assigned.
        /// </summary>
        public string ArCardSecurityCodeError { get; set; }

        public string ArCommercialCardIndicator { get; set; }

        /// <summary>
        /// A date kept as text with no format enforced; nothing here combines it with ArTime into a
        /// single moment.
        /// </summary>
        public string ArDate { get; set; }

        public string ArFinancialNetworkCode { get; set; }

        /// <summary>
        /// Also text rather than DateTime, so no date format is checked when it is set.
        /// </summary>
        public string ArFinancialNetworkDate { get; set; }

        public string ArProcessingCode { get; set; }

        /// <summary>
        /// A string, so a numeric-looking code such as "00" stays distinct from "0".
        /// </summary>
        public string ArResponseCode { get; set; }

        /// <summary>
        /// Text as well; nothing limits its length or characters.
        /// </summary>
        public string ArStan { get; set; }

        /// <summary>
        /// Time kept as text apart from ArDate, so nothing here checks that the two belong
        /// together.
        /// </summary>
        public string ArTime { get; set; }

        /// <summary>
        /// A plain string; this class does not make it unique, so two entries may carry the same
        /// value.
        /// </summary>
        public string ArTransactionIdentifier { get; set; }

        // Browser
        public string Browser { get; set; }

        // CustomerID
        public string CustomerID { get; set; }

        // ErrorCause
        public string ErrorCause { get; set; }

        // ErrorExplanation
        public string ErrorExplanation { get; set; }

        // ErrorField
        public string ErrorField { get; set; }

        // ErrorResult
        public string ErrorResult { get; set; }

        // ErrorSupportCode
        public string ErrorSupportCode { get; set; }

        // ErrorValidationType
        public string ErrorValidationType { get; set; }

        // GatewayEntryPoint
        public string GatewayEntryPoint { get; set; }

        // IpAddress
        public string IpAddress { get; set; }

        // IsActive
        public int IsActive { get; set; }

        // LastUpdatedDate
        public DateTime? LastUpdatedDate { get; set; }

        // LastUpdatedUserId
        public string LastUpdatedUserId { get; set; }

        // LastLocationId
        public int? LastLocationId { get; set; }

        // Merchant
        public string Merchant { get; set; }

        // OnlinePaymentLogID
        public int OnlinePaymentLogID { get; set; }

        // OrderAmount
        public decimal OrderAmount { get; set; }

        // OrderCreationTime
        public string OrderCreationTime { get; set; }

        // OrderCurrency
        public string OrderCurrency { get; set; }

        // OrderId
        public string OrderId { get; set; }

        // OrderStatus
        public string OrderStatus { get; set; }

        // OrderTotalAuthorizedAmount
        public decimal OrderTotalAuthorizedAmount { get; set; }

        // OrderTotalCapturedAmount
        public decimal OrderTotalCapturedAmount { get; set; }

        // OrderTotalRefundedAmount
        public decimal OrderTotalRefundedAmount { get; set; }

        // PaymentDate
        public DateTime PaymentDate { get; set; }

        // RRGatewayCode
        public string RRGatewayCode { get; set; }

        // ResponseAcquirerCode
        public string ResponseAcquirerCode { get; set; }

        // ResponseAcquirerMessage
        public string ResponseAcquirerMessage { get; set; }

        // ResponseCscAcquirerCode
        public string ResponseCscAcquirerCode { get; set; }

        // ResponseCscGatewayCode
        public string ResponseCscGatewayCode { get; set; }

        // ResponseGatewayCode
        public string ResponseGatewayCode { get; set; }

        // Result
        public string Result { get; set; }

        // RrReviewDecision
        public string RrReviewDecision { get; set; }

        // SofPCardBrand
        public string SofPCardBrand { get; set; }

        // SofPCardExpiryMonth
        public int SofPCardExpiryMonth { get; set; }

        // SofPCardExpiryYear
        public int SofPCardExpiryYear { get; set; }

        // SofPCardFundingMethod
        public string SofPCardFundingMethod { get; set; }

        // SofPCardIssuer
        public string SofPCardIssuer { get; set; }

        // SofPCardNumber
        public string SofPCardNumber { get; set; }

        // SofPCardScheme
        public string SofPCardScheme { get; set; }

        // SofType
        public string SofType { get; set; }

        // TDSAuthenticationStatus
        public string TDSAuthenticationStatus { get; set; }

        // TDSAuthenticationToken
        public string TDSAuthenticationToken { get; set; }

        // TDSEnrollmentStatus
        public string TDSEnrollmentStatus { get; set; }

        // TDSSecureId
        public string TDSSecureId { get; set; }

        // TDSXid
        public string TDSXid { get; set; }

        // TDS_acsEci
        public string TDS_acsEci { get; set; }

        // TimeOfRecord
        public string TimeOfRecord { get; set; }

        // Token
        public string Token { get; set; }

        // TransactionAmount
        public decimal TransactionAmount { get; set; }

        // TransactionAuthorizationCode
        public string TransactionAuthorizationCode { get; set; }

        // TransactionCurrency
        public string TransactionCurrency { get; set; }

        // TransactionFrequency
        public string TransactionFrequency { get; set; }

        // TransactionId
        public string TransactionId { get; set; }

        // TransactionReceipt
        public string TransactionReceipt { get; set; }

        // TransactionSource
        public string TransactionSource { get; set; }

        // TransactionTerminal
        public string TransactionTerminal { get; set; }

        // TransactionType
        public string TransactionType { get; set; }

        // TxnAcquirerBatch
        public string TxnAcquirerBatch { get; set; }

        // TxnAcquirerDate
        public string TxnAcquirerDate { get; set; }

        // TxnAcquirerId
        public string TxnAcquirerId { get; set; }

        // TxnAcquirerMerchantid
        public string TxnAcquirerMerchantid { get; set; }

        // TxnAcquirerTransactionid
        public string TxnAcquirerTransactionid { get; set; }

        // Version
        public string Version { get; set; }
        /// <summary>
        /// A plain string with no format check; when unset it stays null rather than empty.
        /// </summary>
        public string InvoiceNo { get; set; }
    }
}
