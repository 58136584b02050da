// Stand-in for the alert service that VallaRen calls: an in-memory ASP.NET Core minimal API on
// http://localhost:5080 (change it with --urls). It keeps accounts, sign-in tokens, the alerts
// sent to each company's users and their push tokens; it sends no mail and no push message.
using System.Text.Json.Serialization;

AlertServer.Build(args).Run();

public record RegisterRequest(string? Email, string? Password, string? CompanyName);
public record LoginRequest(string? Email, string? Password);
public record EmailRequest(string? Email);
public record ResponseRequest(string? ResponseText);
public record PushTokenRequest(string? Token);
public record SendRequest(string? Company, string? Subject, string? Message, DateTime? ExpirationUtc);

public class User
{
    public required string Email { get; init; }
    public required string Password { get; init; }
    public required string Company { get; init; }
    public string? PushToken { get; set; }
    public DateTime PushTokenExpiresUtc { get; set; }
}

public class Session
{
    public required User User { get; init; }
    public DateTime ExpiresUtc { get; set; }
}

/// <summary>One user's copy of a sent alert, with the JSON names the app reads.</summary>
public class Alert
{
    [JsonIgnore] public User Owner { get; init; } = null!;
    public int NotificationBatchId { get; init; }
    public string? Company { get; init; }
    public string? Subject { get; init; }
    public string? Message { get; init; }
    public DateTime? ExpirationUtc { get; init; }
    public DateTime CreatedUtc { get; init; }
    public bool MessageRead { get; set; }
    public string? ResponseText { get; set; }
    public DateTime? RespondedUtc { get; set; }
}

public class AlertStore
{
    public static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(24);
    public static readonly TimeSpan PushTokenLifetime = TimeSpan.FromDays(30);

    public List<User> Users { get; } = new();
    public Dictionary<string, Session> Sessions { get; } = new();
    public List<Alert> Alerts { get; } = new();
    public int LastBatchId { get; set; }

    public User? FindUser(string? email) =>
        Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
}

public static class AlertServer
{
    static IResult Error(int status, string text) => Results.Json(new { error = text }, statusCode: status);

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
            builder.WebHost.UseUrls("http://localhost:5080");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton<AlertStore>();
        var app = builder.Build();
        var store = app.Services.GetRequiredService<AlertStore>();

        // Runs the handler for the user whose unexpired token the request carries, under the store's lock.
        IResult Authorized(HttpRequest request, Func<User, IResult> handler)
        {
            var header = request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header["Bearer ".Length..] : "";
            lock (store)
            {
                if (!store.Sessions.TryGetValue(token, out var session) || session.ExpiresUtc <= DateTime.UtcNow)
                    return Error(401, "Your session has ended. Please sign in again.");
                return handler(session.User);
            }
        }

        IResult WithAlert(User user, int batchId, Func<Alert, IResult> handler)
        {
            var alert = store.Alerts.FirstOrDefault(a => a.Owner == user && a.NotificationBatchId == batchId);
            return alert == null ? Error(404, "This message no longer exists.") : handler(alert);
        }

        app.MapPost("/api/account/register", (RegisterRequest r) =>
        {
            if (string.IsNullOrWhiteSpace(r.Email) || string.IsNullOrWhiteSpace(r.Password) || string.IsNullOrWhiteSpace(r.CompanyName))
                return Error(400, "Email, password and company name are required.");
            lock (store)
            {
                if (store.FindUser(r.Email) != null)
                    return Error(409, "An account with this email already exists.");
                store.Users.Add(new User { Email = r.Email.Trim(), Password = r.Password, Company = r.CompanyName.Trim() });
            }
            return Results.Ok(new { });
        });

        app.MapPost("/api/account/login", (LoginRequest r) =>
        {
            lock (store)
            {
                var user = store.FindUser(r.Email);
                if (user == null || user.Password != r.Password)
                    return Error(401, "The email or password is incorrect.");
                var token = Guid.NewGuid().ToString("N");
                var session = new Session { User = user, ExpiresUtc = DateTime.UtcNow + AlertStore.TokenLifetime };
                store.Sessions[token] = session;
                return Results.Ok(new { accessToken = token, expiresUtc = session.ExpiresUtc });
            }
        });

        app.MapPost("/api/account/forgotpassword", (EmailRequest r) =>
        {
            User? user;
            lock (store) user = store.FindUser(r.Email);
            if (user == null)
                return Error(404, "No account has this email.");
            Console.WriteLine($"A password reset mail goes to {user.Email}");
            return Results.Ok(new { });
        });

        app.MapGet("/api/alerts", (HttpRequest request) => Authorized(request, user =>
            Results.Ok(store.Alerts.Where(a => a.Owner == user)
                .OrderByDescending(a => a.CreatedUtc).ThenByDescending(a => a.NotificationBatchId).ToList())));

        app.MapPost("/api/alerts/{batchId:int}/read", (int batchId, HttpRequest request) => Authorized(request, user =>
            WithAlert(user, batchId, alert =>
            {
                alert.MessageRead = true;
                return Results.Ok(new { });
            })));

        app.MapPost("/api/alerts/{batchId:int}/response", (int batchId, ResponseRequest r, HttpRequest request) => Authorized(request, user =>
            WithAlert(user, batchId, alert =>
            {
                if (r.ResponseText != "yes" && r.ResponseText != "no")
                    return Error(400, "The response must be yes or no.");
                alert.ResponseText = r.ResponseText;
                alert.RespondedUtc = DateTime.UtcNow;
                return Results.Ok(new { });
            })));

        app.MapDelete("/api/alerts/{batchId:int}", (int batchId, HttpRequest request) => Authorized(request, user =>
            WithAlert(user, batchId, alert =>
            {
                store.Alerts.Remove(alert);
                return Results.Ok(new { });
            })));

        app.MapPost("/api/pushtoken", (PushTokenRequest r, HttpRequest request) => Authorized(request, user =>
        {
            if (string.IsNullOrWhiteSpace(r.Token))
                return Error(400, "A push token is required.");
            user.PushToken = r.Token;
            user.PushTokenExpiresUtc = DateTime.UtcNow + AlertStore.PushTokenLifetime;
            return Results.Ok(new { expiresUtc = user.PushTokenExpiresUtc });
        }));

        // The sending side: one copy of the alert for each user of the company, under one new BatchId.
        app.MapPost("/api/alerts", (SendRequest r) =>
        {
            if (string.IsNullOrWhiteSpace(r.Company) || string.IsNullOrWhiteSpace(r.Subject) || string.IsNullOrWhiteSpace(r.Message))
                return Error(400, "Company, subject and message are required.");
            lock (store)
            {
                var batchId = ++store.LastBatchId;
                var now = DateTime.UtcNow;
                foreach (var user in store.Users.Where(u => string.Equals(u.Company, r.Company.Trim(), StringComparison.OrdinalIgnoreCase)))
                {
                    store.Alerts.Add(new Alert
                    {
                        Owner = user, NotificationBatchId = batchId, Company = user.Company, Subject = r.Subject,
                        Message = r.Message, ExpirationUtc = r.ExpirationUtc?.ToUniversalTime(), CreatedUtc = now
                    });
                }
                return Results.Ok(new { notificationBatchId = batchId });
            }
        });

        return app;
    }
}
