// Stand-in for the health plan's web service and the identity service's token endpoint (which can't be had here).
// Builds the web app; every endpoint works from plan-data.json and the server's in-memory state.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace PlanServer;

public static class PlanServerHost
{
    static readonly JsonSerializerOptions Out = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = null, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    /// <summary>Starts an independent server (fresh state from plan-data.json) and returns its base address.</summary>
    public static async Task<string> StartAsync(string url = "http://127.0.0.1:0")
    {
        var app = Build(["--urls", url], inProcess: true);
        await app.StartAsync();
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
        return addresses.First().TrimEnd('/');
    }

    public static WebApplication Build(string[] args) => Build(args, inProcess: false);

    static WebApplication Build(string[] args, bool inProcess)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args, ContentRootPath = AppContext.BaseDirectory, ApplicationName = typeof(PlanServerHost).Assembly.GetName().Name,
        });
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Logging:LogLevel:Default"] = "Warning", ["Logging:LogLevel:Microsoft"] = "Warning",
            ["Logging:LogLevel:Microsoft.AspNetCore"] = "Warning", ["Logging:LogLevel:Microsoft.Hosting.Lifetime"] = "Warning",
        });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        // In another program's process the server must not take over Ctrl+C or print lifetime messages.
        if (inProcess) builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
        var app = builder.Build();
        Map(app, PlanStore.Load());
        return app;
    }

    sealed class QuietLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    static IResult Json(object body, int status = 200) => Results.Json(body, Out, statusCode: status);
    static IResult Pending(int status, string error, string message, string token = "", string userId = "") =>
        Json(new { statusCode = status, error, message, token, userId }, status);
    static string F(IFormCollection f, string key) => f[key].ToString().Trim();

    static void Map(WebApplication app, PlanStore s)
    {
        // Reads the form, then runs the handler under the store's lock; with auth, only for a live access token.
        async Task<IResult> Run(HttpRequest c, bool auth, Func<Account, IFormCollection, IResult> handler)
        {
            var form = c.HasFormContentType ? await c.ReadFormAsync() : FormCollection.Empty;
            lock (s)
            {
                var caller = auth ? s.Caller(c) : new Account();
                return caller is null
                    ? Pending(401, "Unauthorized", "The access token is missing, invalid or expired.")
                    : handler(caller, form);
            }
        }
        Task<IResult> Api(HttpRequest c, Func<Account, IFormCollection, IResult> h) => Run(c, true, h);
        Task<IResult> Open(HttpRequest c, Func<IFormCollection, IResult> h) => Run(c, false, (_, f) => h(f));

        // 1. Token endpoint.
        app.MapPost("/oauth2/AUTH_SERVER_ID_PLACEHOLDER/v1/token", (HttpRequest c) => Open(c, f =>
        {
            switch (F(f, "grant_type"))
            {
                case "password":
                    var account = s.AccountByEmail(F(f, "username"));
                    if (account is null || account.Password != f["password"].ToString())
                        return Json(new { error = "invalid_grant", error_description = "The credentials provided were invalid." }, 400);
                    return Json(s.Issue(account, F(f, "scope"), refresh: false));
                case "refresh_token":
                    if (!s.RefreshTokens.Remove(F(f, "refresh_token"), out var email) || s.AccountByEmail(email) is not { } owner)
                        return Json(new { error = "invalid_grant", error_description = "The refresh token is invalid or expired." }, 400);
                    return Json(s.Issue(owner, F(f, "scope"), refresh: true));
                default:
                    return Json(new { error = "unsupported_grant_type", error_description = "The grant type is not supported." }, 400);
            }
        }));

        // 2. Plan history of the signed-in account's person.
        app.MapGet("/member/planhistory", (HttpRequest c) => Api(c, (a, _) =>
        {
            var now = DateTimeOffset.Now;
            var histories = s.YearsOf(a.UserId).OrderBy(y => y.YearOffset).Select(y =>
            {
                var (start, end) = (PlanStore.Start(y), PlanStore.End(y));
                var me = y.Members.First(m => m.UserId == a.UserId);
                return new
                {
                    memberId = me.MemberId,
                    eligibilityIndicator = now < start ? "Future" : now > end ? "Terminated" : "Active",
                    effectiveDate = PlanStore.Iso(start), termDate = PlanStore.Iso(end),
                    isSubscriber = YN(me.MemberId == y.SubscriberId), isActive = YN(start <= now && now <= end),
                    planCategory = y.PlanCategory,
                };
            });
            return Json(new { planHistories = histories.ToList() });
        }));

        // 3. Everyone on the plan year of a member id, and the plan.
        app.MapGet("/member/{memberId}/details", (HttpRequest c, string memberId) => Api(c, (a, _) =>
        {
            var y = s.Data.PlanYears.FirstOrDefault(p => p.Members.Any(m => PlanStore.Same(m.MemberId, memberId)));
            if (y is null || y.Members.All(m => m.UserId != a.UserId))
                return Json(new { error = "Not Found", message = "No plan with that member id for this account." }, 404);
            var plan = s.Data.Plans[y.Plan];
            var start = PlanStore.Start(y);
            var members = y.Members.Select(m =>
            {
                var p = s.Person(m.UserId);
                return new
                {
                    id = m.MemberId, firstName = p.FirstName, lastName = p.LastName, isSubscriber = YN(m.MemberId == y.SubscriberId),
                    subscriberId = y.SubscriberId, groupId = plan["groupId"]?.ToString() ?? "", planEffectiveDate = PlanStore.Iso(start),
                    primaryCareProvider = s.Pcp(m.Pcp, start),
                };
            }).ToList();
            return Json(new { members, plan = plan.DeepClone() });
        }));

        // 4-6. Billing of a subscriber on one of the account's plan years.
        Bill? BillFor(Account a, string sid) => s.YearsOf(a.UserId).Any(y => PlanStore.Same(y.SubscriberId, sid))
            ? s.Data.Bills.FirstOrDefault(b => PlanStore.Same(b.SubscriberId, sid)) : null;
        IResult NoBill() => Json(new { error = "Not Found", message = "No bill was found for that subscriber." }, 404);

        app.MapGet("/billing/{subscriberId}", (HttpRequest c, string subscriberId) => Api(c, (a, _) =>
        {
            if (BillFor(a, subscriberId) is not { } b) return NoBill();
            var invoice = new
            {
                INVOICEID = b.InvoiceId, BALANCE = b.Balance, DUEDATE = PlanStore.Shown(PlanStore.Day(b.DueDay)),
                BILLDATE = PlanStore.Shown(PlanStore.Day(b.BillDay)), BILLEDAMOUNT = b.BilledAmount, BILLMESSAGE = b.BillMessage,
            };
            var payments = b.Payments.OrderBy(p => -p.Day).Select(p => new
            {
                amount = p.Amount.ToString("0.00", PlanStore.Inv), paymentDate = PlanStore.Shown(PlanStore.Day(p.Day)),
                transactionId = p.TransactionId, paymentType = p.PaymentType, receiptCode = p.ReceiptCode, status = p.Status,
                receiptCreateDate = PlanStore.Shown(PlanStore.Day(p.Day)),
            }).ToList();
            return Json(new { invoice, balance = new { payments, balance = PlanStore.Dollars(b.Balance) } });
        }));

        app.MapPost("/billing/{subscriberId}/paynow", (HttpRequest c, string subscriberId) => Api(c, (a, f) =>
        {
            if (BillFor(a, subscriberId) is null) return NoBill();
            if (!decimal.TryParse(F(f, "amount"), NumberStyles.Number, PlanStore.Inv, out var amount) || amount <= 0)
                return Json(new { error = "Bad Request", message = "The amount must be a number greater than zero." }, 400);
            var session = PlanStore.RandomToken();
            var text = amount.ToString("0.00", PlanStore.Inv);
            s.Checkouts[session] = $"{subscriberId} {text}";
            // The checkout address returned is under the reserved .example domain, so it never
            // opens, unlike a real checkout page.
            return Json(new { url = $"https://pay.welsavan.example/checkout?session={session}&subscriber={Uri.EscapeDataString(subscriberId)}&amount={text}" });
        }));

        // The statement link is likewise under .example, so no PDF can be fetched from it.
        app.MapPost("/billing/{subscriberId}/statement", (HttpRequest c, string subscriberId) => Api(c, (a, _) =>
            BillFor(a, subscriberId) is { } b
                ? Json(new { url = $"https://billing.welsavan.example/statements/{b.InvoiceId}.pdf?session={PlanStore.RandomToken()}" })
                : NoBill()));

        // 7. Member ID card by e-mail or fax.
        IResult SendCard(Account a, string memberId, string kind, string what, string to, bool valid)
        {
            var m = s.YearsOf(a.UserId).SelectMany(y => y.Members).FirstOrDefault(m => PlanStore.Same(m.MemberId, memberId));
            if (m is null || !valid) return Json(new { error = "Bad Request", message = $"The member id or {what} is not valid." }, 400);
            // Nothing is mailed or faxed here: the card is only printed and kept in SentCards,
            // where the real service delivers it.
            var line = $"[{kind}] to {to}: member ID card of {s.Person(m.UserId).Name} ({m.MemberId})";
            Console.WriteLine(line);
            s.SentCards.Add(line);
            return Json(new { });
        }
        app.MapPost("/card/email", (HttpRequest c) => Api(c, (a, f) =>
            SendCard(a, F(f, "MemberId"), "mail", "e-mail address", F(f, "Email"), PlanStore.EmailOk(F(f, "Email")))));
        app.MapPost("/card/fax", (HttpRequest c) => Api(c, (a, f) =>
            SendCard(a, F(f, "MemberId"), "fax", "fax number", F(f, "Fax"), Regex.IsMatch(F(f, "Fax"), "^1[0-9]{10}$"))));

        // 8. Change password.
        app.MapPut("/account/{email}/password", (HttpRequest c, string email) => Api(c, (a, f) =>
        {
            const string wrongOld = "The old password is not correct.", weak = "The new password does not meet the requirements.";
            if (!PlanStore.Same(email, a.Email)) return Pending(403, "Forbidden", "You can only change your own password.");
            if (f["oldPassword"].ToString() != a.Password) return Pending(400, wrongOld, wrongOld);
            var newPassword = f["newPassword"].ToString();
            if (!PlanStore.PasswordOk(newPassword)) return Pending(400, weak, weak);
            a.Password = newPassword;
            s.RevokeRefreshTokens(a.Email);
            return Pending(200, "", "Password changed.");
        }));

        // 9. Password reset: ask for a code, then use it.
        app.MapPost("/account/passwordreset", (HttpRequest c) => Open(c, f =>
        {
            if (s.AccountByEmail(F(f, "email")) is not { } a)
                return Pending(404, "Not Found", "We could not find an account with that e-mail address.");
            var code = PlanStore.Code();
            s.ResetCodes[a.Email] = (code, DateTimeOffset.UtcNow.AddMinutes(30));
            // The reset code is only printed to standard output here, not e-mailed as the real
            // service does.
            Console.WriteLine($"[mail] to {a.Email}: code {code}");
            return Pending(200, "", "A reset code was sent.");
        }));
        app.MapPut("/account/passwordreset", (HttpRequest c) => Open(c, f =>
        {
            var a = s.AccountByEmail(F(f, "email"));
            if (a is null || !s.ResetCodes.TryGetValue(a.Email, out var live) || live.Exp < DateTimeOffset.UtcNow
                || live.Code != F(f, "code").ToUpperInvariant())
                return Pending(400, "Bad Request", "The reset code is not correct.");
            var newPassword = f["newPassword"].ToString();
            if (!PlanStore.PasswordOk(newPassword)) return Pending(400, "Bad Request", "The new password does not meet the requirements.");
            a.Password = newPassword;
            s.ResetCodes.Remove(a.Email);
            s.RevokeRefreshTokens(a.Email);
            return Pending(200, "", "Password changed.");
        }));

        // 10. Sign-up: find the person, then e-mail, code, password, create.
        app.MapPost("/account/pending", (HttpRequest c) => Open(c, f =>
        {
            if (!DateOnly.TryParseExact(F(f, "birthday"), "MM/dd/yyyy", PlanStore.Inv, DateTimeStyles.None, out var birthday))
                return Pending(400, "Bad Request", "The birthday must be given as MM/dd/yyyy.");
            var (memberId, ssn) = (F(f, "memberId"), F(f, "ssn"));
            var person = s.Data.People.FirstOrDefault(p => PlanStore.Same(p.LastName, F(f, "lastName")) && p.Zip == F(f, "zipCode")
                && DateOnly.Parse(p.Birthday, PlanStore.Inv) == birthday
                && (memberId != ""
                    ? s.YearsOf(p.UserId).Any(y => y.Members.Any(m => m.UserId == p.UserId && PlanStore.Same(m.MemberId, memberId)))
                    : ssn != "" && p.SsnLast4 == ssn));
            if (person is null) return Pending(404, "Not Found", "We could not find a member with those details.");
            if (s.Data.Accounts.Any(a => a.UserId == person.UserId))
                return Pending(409, "Conflict", "An account already exists for this member.");
            var signup = new Signup { Token = PlanStore.RandomToken() };
            s.Signups[person.UserId] = signup;
            return Pending(200, "", "", signup.Token, person.UserId);
        }));

        Signup? SignupFor(HttpRequest c, string userId) =>
            s.Signups.TryGetValue(userId, out var su) && su.Token == PlanStore.BareToken(c) ? su : null;
        IResult BadSignup() => Pending(401, "Unauthorized", "The sign-up session is not valid. Please start again.");

        app.MapPut("/account/pending/{userId}", (HttpRequest c, string userId) => Open(c, f =>
        {
            if (SignupFor(c, userId) is not { } su) return BadSignup();
            if (f.ContainsKey("email"))
            {
                var email = F(f, "email").ToLowerInvariant();
                if (!PlanStore.EmailOk(email)) return Pending(400, "Bad Request", "The e-mail address is not valid.");
                if (s.AccountByEmail(email) is not null) return Pending(409, "Conflict", "An account already uses that e-mail address.");
                (su.Email, su.Code, su.Verified, su.Password) = (email, PlanStore.Code(), false, null);
                // As with reset codes, the verification code is printed, not sent.
                Console.WriteLine($"[mail] to {email}: code {su.Code}");
                return Pending(200, "", "A verification code was sent.");
            }
            if (f.ContainsKey("verificationCode"))
            {
                if (su.Code is null || su.Code != F(f, "verificationCode").ToUpperInvariant())
                    return Pending(400, "Bad Request", "The verification code is not correct.");
                su.Verified = true;
                return Pending(200, "", "The e-mail address is verified.");
            }
            if (f.ContainsKey("password"))
            {
                if (!su.Verified) return Pending(400, "Bad Request", "Please verify your e-mail address first.");
                var password = f["password"].ToString();
                if (!PlanStore.PasswordOk(password))
                    return Pending(400, "Bad Request", "The password must have at least 8 characters, a digit, an upper and a lower case letter and a symbol.");
                su.Password = password;
                return Pending(200, "", "The password is set.");
            }
            return Pending(400, "Bad Request", "Nothing to update.");
        }));

        app.MapPost("/account/pending/{userId}/create", (HttpRequest c, string userId) => Open(c, _ =>
        {
            if (SignupFor(c, userId) is not { } su) return BadSignup();
            if (!su.Verified || su.Email is null || su.Password is null)
                return Pending(400, "Bad Request", "Please verify your e-mail address and choose a password first.");
            if (s.AccountByEmail(su.Email) is not null || s.Data.Accounts.Any(a => a.UserId == userId))
                return Pending(409, "Conflict", "An account already exists for this member.");
            s.Data.Accounts.Add(new Account { Email = su.Email, Password = su.Password, UserId = userId });
            s.Signups.Remove(userId);
            return Pending(200, "", "Your account is created.", "", userId);
        }));
    }

    static string YN(bool b) => b ? "Y" : "N";
}
