/*
 * Defines two plain data shapes for card prepayments, with no logic. The payment page fills
 * PrepaymentDTO2 from its session row and passes it to PaymentGateway.AddPrePayment2, leaving the
 * TDS, ACS and VAT_INVOICE_NO fields unset. PrepaymentStatusDTO2 groups an order's gateway status
 * and error details as strings.
 */
using System;

namespace SolsaRa.DTO_s
{
    public class PrepaymentDTO2
    {
        /// <summary>
        /// Decimal rather than int; the payment page sets -1 here before the insert.
        /// </summary>
        public decimal PREPAYMENT_ID { get; set; }
        public string ORDER_ID { get; set; }
        public string TRANSACTION_ID { get; set; }
        public string CUSTOMER_ID { get; set; }
        public DateTime? PREPAYMENT_DATE { get; set; }
        public decimal AMOUNT { get; set; }
        public string PAYMENT_RESULT { get; set; }
        public DateTime? LAST_UPDATED_DATE { get; set; }
        public string LAST_UPDATED_USER_ID { get; set; }
        /// <summary>
        /// Decimal, unlike the int IsActive in PaymentLogDTO2; the payment page sets it to 1.
        /// </summary>
        public decimal IS_ACTIVE { get; set; }

        public string TDS_SUMMARY_STATUS { get; set; }
        public string TDS_GATEWAY_CODE { get; set; }
        public string SECURE_ID { get; set; }
        public DateTime? TDS_UPDATED_DATE { get; set; }
        public string ACS_GATEWAY_CODE { get; set; }
        public string ACS_SUMMARY_STATUS { get; set; }
        public DateTime? ACS_UPDATED_DATE { get; set; }
        public string VAT_INVOICE_NO { get; set; }
        public string INVOICE_NO { get; set; }
    }

    public class PrepaymentStatusDTO2
    {
        public string OrderID { get; set; }
        public string TransactionID { get; set; }
        public string SecureID { get; set; }
        public string GatewayCode { get; set; }
        public string SummaryStatus { get; set; }

        public string ErrorResult { get; set; }

        public string ErrorCause { get; set; }

        public string ErrorExplanation { get; set; }

        public string ErrorField { get; set; }

        public string ErrorSupportCode { get; set; }

        public string ErrorValidationType { get; set; }
    }
}
