/*
 * Envelope and request/response shapes for the gateway calls. Data carries each reply's payload;
 * MessageCode and MessageText are parsed but not read by the shown callers.
 */
namespace SolsaRa.ConsumeWebAPI
{
    public class ResponsResult<T>
    {
        public string MessageCode { get; set; }
        public string MessageText { get; set; }
        public T Data { get; set; }
    }
    public class ContactDTO
    {
        public string ContactId { get; set; }
        public string ServiceRequestID { get; set; }
        public bool IsArabic { get; set; }
    }
    public class RequestDetails
    {
        public string DecNumber { get; set; }
        public string ImporterName { get; set; }
        public string PolicyNo { get; set; }
        public string WaybillNo { get; set; }
       
    }

}
