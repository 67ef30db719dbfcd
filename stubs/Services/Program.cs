// Stand-in for the four servers that the SolsaRa site calls and that can't be had here:
// the back-office Web API (MPGSAPIURL), the CRM invoice status endpoint (CRM.UpdateInvoiceStatus.Url),
// the eService API (eServiceAPIUrl) and Mastercard's payment gateway REST API (GatewayHost).
// Contacts and invoices come from data.json; prepayments and gateway sessions are held in memory.
// Each record stored or changed is printed as one line to the output.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
var config = app.Configuration;
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
var prepayments = new ConcurrentDictionary<string, JsonObject>();
var sessions = new ConcurrentDictionary<string, JsonObject>();

object Result(object? value) => new { MessageCode = "0", MessageText = "OK", Data = value };

void Record(string kind, JsonNode record) => Console.WriteLine(kind + " " + record.ToJsonString());

bool UpdateStatus(JsonObject status, string step)
{
    if (!prepayments.TryGetValue(status["OrderID"]?.ToString() ?? "", out var prepayment))
        return false;
    prepayment[step + "_GATEWAY_CODE"] = status["GatewayCode"]?.ToString();
    prepayment[step + "_SUMMARY_STATUS"] = status["SummaryStatus"]?.ToString();
    prepayment[step + "_UPDATED_DATE"] = DateTime.Now;
    prepayment["SECURE_ID"] = status["SecureID"]?.ToString() ?? prepayment["SECURE_ID"]?.ToString();
    Record("prepayment " + step + " status", prepayment);
    return true;
}

// 1. Back-office Web API
app.MapPost("/api/Registration/GetContactByID", (JsonObject contact) =>
    Result(data["Contacts"]!.AsArray().FirstOrDefault(c =>
        string.Equals(c!["ContactId"]!.ToString(), contact["ContactId"]?.ToString(), StringComparison.OrdinalIgnoreCase))));

app.MapPost("/api/CustomRelease/GetCustomDetails", (JsonObject contact) =>
    Result(data["Invoices"]![contact["ServiceRequestID"]?.ToString() ?? ""] ?? new JsonArray()));

app.MapPost("/api/MPGS/AddPrePayment2", (JsonObject prepayment) =>
{
    prepayments[prepayment["ORDER_ID"]!.ToString()] = prepayment;
    Record("prepayment", prepayment);
    return Result(true);
});

app.MapPost("/api/MPGS/Update3DSCheckStatus", (JsonObject status) => Result(UpdateStatus(status, "TDS")));

app.MapPost("/api/MPGS/UpdateProcessACSStatus", (JsonObject status) => Result(UpdateStatus(status, "ACS")));

app.MapPost("/api/MPGS/AddPayment2", (JsonObject payment) =>
{
    if (!prepayments.TryGetValue(payment["OrderId"]?.ToString() ?? "", out var prepayment))
        return Result(false);
    prepayment["PAYMENT_RESULT"] = payment["Result"]?.ToString();
    Record("payment", payment);
    return Result(true);
});

// 2. CRM invoice status endpoint
app.MapPost("/crm/UpdateInvoiceStatus", (HttpRequest request, JsonObject status) =>
{
    if (request.Headers["Api_Key"] != config["Crm:ApiKey"])
        return Results.Unauthorized();
    Record("invoice status", status);
    return Results.Ok();
});

// 3. eService API
app.MapPost("/eservice/UpdateInvoiceRecieptURL", (HttpRequest request, JsonObject receipt) =>
{
    if (request.Headers["BRALENEXKey"] != config["EService:BralenexKey"])
        return Results.Unauthorized();
    Record("receipt url", receipt);
    return Results.Json(Result(receipt["InvoiceNo"]?.ToString()));
});

// 4. Payment gateway REST API
bool Authorized(HttpRequest request, string merchantId)
{
    string credentials = "merchant." + config["Gateway:MerchantId"] + ":" + config["Gateway:ApiPassword"];
    return merchantId == config["Gateway:MerchantId"]
        && request.Headers.Authorization == "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
}

IResult Error(int statusCode, string explanation) =>
    Results.Json(new { result = "ERROR", error = new { cause = "INVALID_REQUEST", explanation } }, statusCode: statusCode);

bool PassesLuhn(string number) =>
    number.Length >= 12 && number.All(char.IsDigit)
    && number.Reverse().Select((digit, i) => (digit - '0') * (i % 2 == 1 ? 2 : 1)).Sum(d => d > 9 ? d - 9 : d) % 10 == 0;

// Sessions created here are never expired or removed, unlike the gateway's, so an id stays usable
// until the process stops.
app.MapPost("/api/rest/version/{version}/merchant/{merchantId}/session", (HttpRequest request, string version, string merchantId) =>
{
    if (!Authorized(request, merchantId))
        return Error(401, "Invalid credentials.");
    string id = "SESSION" + Guid.NewGuid().ToString("N");
    sessions[id] = new JsonObject();
    Record("gateway session", new JsonObject { ["id"] = id });
    return Results.Json(new { merchant = merchantId, result = "SUCCESS", session = new { id, updateStatus = "NO_UPDATE", version } });
});

app.MapPut("/api/rest/version/{version}/merchant/{merchantId}/session/{sessionId}", (string merchantId, string sessionId, JsonObject update) =>
{
    if (!sessions.ContainsKey(sessionId))
        return Error(400, "Session not found or expired.");
    // The whole stored session is replaced by the request body, whereas the gateway adds or
    // updates only the fields that are sent.
    sessions[sessionId] = update;
    Record("gateway session updated", new JsonObject { ["id"] = sessionId });
    return Results.Json(new { merchant = merchantId, session = new { id = sessionId, updateStatus = "SUCCESS" } });
});

app.MapPut("/api/rest/version/{version}/merchant/{merchantId}/order/{orderId}/transaction/{transactionId}",
    (HttpRequest request, string version, string merchantId, string orderId, string transactionId, JsonObject pay) =>
{
    if (!Authorized(request, merchantId))
        return Error(401, "Invalid credentials.");
    if (!sessions.TryGetValue(pay["session"]?["id"]?.ToString() ?? "", out var session)
        || session["sourceOfFunds"]?["provided"]?["card"] is not JsonObject card)
        return Error(400, "Session not found or holds no card details.");

    string number = card["number"]!.ToString();
    string month = card["expiry"]!["month"]!.ToString(), year = card["expiry"]!["year"]!.ToString();
    bool expired = new DateTime(2000 + int.Parse(year), int.Parse(month), 1).AddMonths(1) <= DateTime.Today;
    // The outcome comes only from a Luhn check and the expiry month, not from an issuer as at the
    // gateway, so any well-formed unexpired number is approved.
    string gatewayCode = !PassesLuhn(number) ? "DECLINED" : expired ? "EXPIRED_CARD" : "APPROVED";
    bool approved = gatewayCode == "APPROVED";
    decimal amount = decimal.Parse(pay["order"]!["amount"]!.ToString(), CultureInfo.InvariantCulture);
    string? currency = pay["order"]!["currency"]?.ToString();
    string brand = number.StartsWith('4') ? "VISA" : "MASTERCARD";
    string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");

    Record("gateway PAY", new JsonObject { ["order"] = orderId, ["amount"] = amount, ["gatewayCode"] = gatewayCode });
    // The authorization code and receipt number are random digits rather than values returned by
    // an acquirer.
    return Results.Json(new
    {
        result = approved ? "SUCCESS" : "FAILURE",
        response = new { gatewayCode },
        order = new
        {
            id = orderId, amount, currency, creationTime = now, status = approved ? "CAPTURED" : "FAILED",
            totalAuthorizedAmount = approved ? amount : 0, totalCapturedAmount = approved ? amount : 0
        },
        transaction = new
        {
            id = transactionId, amount, currency, type = "PAYMENT",
            authorizationCode = approved ? Random.Shared.Next(100000, 1000000).ToString() : null,
            receipt = Random.Shared.NextInt64(100000000000, 1000000000000).ToString()
        },
        sourceOfFunds = new
        {
            type = "CARD",
            provided = new { card = new { brand, number = new string('x', number.Length - 4) + number[^4..], expiry = new { month, year }, scheme = brand } }
        },
        merchant = merchantId, version, timeOfRecord = now
    });
});

app.Run();
