// Stand-in for the provider's payments API: a small working replacement on loopback, not the provider's code.
using System.Globalization;
using System.Text.Json;

var requisites = new Dictionary<string, Payment>
{
    ["card"] = new() { Bank = "sber", CardNumber = "2200700011112222", FullName = "Ivan Petrov" },
    ["sbp"] = new() { Bank = "tbank", SbpPhoneNumber = "+7 (900) 123-45-67", FullName = "Ivan Petrov" },
    ["iban"] = new() { Bank = "halyk", CardNumber = "KZ86125KZT5004100100", ClientUserName = "ivan.p" },
};
var lastId = 0L;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower);
var app = builder.Build();

app.MapPost("/payments", (HttpRequest http, PaymentRequest request) =>
{
    if (!http.Headers.Authorization.ToString().StartsWith("Token ", StringComparison.Ordinal))
    {
        return Results.Unauthorized();
    }

    if (request.Sum <= 0)
    {
        return Results.BadRequest(new { Error = "sum must be greater than zero" });
    }

    if (!requisites.TryGetValue(request.Type, out var payment))
    {
        return Results.BadRequest(new { Error = $"no requisites for type '{request.Type}'" });
    }

    return Results.Ok(payment with
    {
        Id = Interlocked.Increment(ref lastId),
        Sum = request.Sum.ToString("F2", CultureInfo.InvariantCulture),
        CreatedAt = DateTime.UtcNow,
        Type = request.Type,
    });
});

app.Run("http://127.0.0.1:5080");

record PaymentRequest(decimal Sum, string Type);

record Payment
{
    public long Id { get; init; }
    public string? Sum { get; init; }
    public DateTime CreatedAt { get; init; }
    public required string Bank { get; init; }
    public string? Type { get; init; }
    public string? CardNumber { get; init; }
    public string? SbpPhoneNumber { get; init; }
    public string? FullName { get; init; }
    public string? ClientUserName { get; init; }
}
