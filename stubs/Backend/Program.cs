// Stand-in for the app's REST backend (routes under /api) and for Microsoft Graph's `me`
// (under /v1.0) for local runs and tests. All data lives in memory, seeded from seed.json
// found beside the dll (AppContext.BaseDirectory).
// PUT ticket: the app's assignment sends a state record with no state, so moving the ticket one
// state on at each such record (Registered or Evaluated to Assigned, then up to Documented) is
// this replacement's own rule; a record that names a state (Finish) sets that state.
// Start: dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls http://127.0.0.1:PORT
using System.Text.Json;
using System.Text.Json.Nodes;

var opts = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };
var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), opts);
var users = seed.Customers;
var tickets = new List<Ticket>();
var files = new Dictionary<string, Attachment>();
var gate = new object();
var count = 0;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

IResult Out(object o) => Results.Text(JsonSerializer.Serialize(o, opts), "application/json");
string NewId() => Guid.NewGuid().ToString();
UserType? Parse(string s) => Enum.TryParse<UserType>(s, true, out var u) ? u : null;

IResult AddUser(User u)
{
    lock (gate)
    {
        u.Id ??= NewId();
        users.RemoveAll(x => x.Id == u.Id);
        users.Add(u);
        return Out(u);
    }
}

void AddState(Ticket t, StateTicket r, State s)
{
    r.Id = NewId();
    r.IdTicket = t.Id;
    r.DateCreated = DateTime.Now;
    r.State = s;
    t.States.Add(r);
    t.State = r;
}

app.MapGet("/api/company", () => { lock (gate) return Out(seed.Companies); });
app.MapGet("/api/product", () => { lock (gate) return Out(seed.Products); });
app.MapGet("/api/tickettype", () => { lock (gate) return Out(seed.TicketTypes); });
app.MapPost("/api/tickettype", (TicketType t) =>
{
    lock (gate)
    {
        t.Id ??= NewId();
        seed.TicketTypes.Add(t);
        return Out(t);
    }
});

app.MapPost("/api/user", (User u) => AddUser(u));
app.MapPost("/api/customer", (User u) => AddUser(u));
app.MapGet("/api/user/GetAllByUserType", (string userType) =>
{
    if (Parse(userType) is not UserType ut) return Results.BadRequest();
    lock (gate) return Out(users.Where(u => u.UserType == ut).ToList());
});
app.MapPost("/api/customer/login", (User b) =>
{
    bool Eq(string a, string c) => !string.IsNullOrEmpty(c) && string.Equals(a, c, StringComparison.OrdinalIgnoreCase);
    lock (gate)
    {
        var u = users.FirstOrDefault(u => u.UserType != UserType.User && (Eq(u.AppId, b.AppId) || Eq(u.Email, b.Email)));
        return u == null ? Results.NotFound() : Out(u);
    }
});

app.MapPost("/api/ticket", (Ticket t, HttpRequest req) =>
{
    lock (gate)
    {
        t.Id = NewId();
        t.Number = $"TK-{++count:D4}";
        t.DateCreated = DateTime.Now;
        t.Product = seed.Products.FirstOrDefault(p => p.Id == t.Product?.Id) ?? t.Product;
        t.Type = seed.TicketTypes.FirstOrDefault(p => p.Id == t.Type?.Id) ?? t.Type;
        t.States = new List<StateTicket>();
        AddState(t, new StateTicket { IdUser = t.IdCustomer }, State.Registered);
        t.Files ??= new List<Attachment>();
        foreach (var f in t.Files)
        {
            f.Id = NewId();
            f.FileUrl = $"{req.Scheme}://{req.Host}/api/file/{f.Id}";
            files[f.Id] = new Attachment { Extension = f.Extension, File = f.File ?? [] };
            f.File = null;
        }
        tickets.Add(t);
        return Out(1);
    }
});
app.MapGet("/api/ticket/GetAllByIdUser", (string id, string userType) =>
{
    if (Parse(userType) is not UserType ut) return Results.BadRequest();
    lock (gate) return Out(tickets.Where(t => ut != UserType.Customer || t.IdCustomer == id).ToList());
});
app.MapGet("/api/ticket/{id}", (string id) =>
{
    lock (gate)
    {
        var t = tickets.FirstOrDefault(t => t.Id == id);
        return t == null ? Results.NotFound() : Out(t);
    }
});
app.MapPut("/api/ticket", (Ticket b) =>
{
    lock (gate)
    {
        var r = b.State ?? new StateTicket();
        var t = tickets.FirstOrDefault(t => t.Id == r.IdTicket) ?? tickets.FirstOrDefault(t => t.Id == b.Id);
        if (t == null) return Results.NotFound();
        var cur = t.State.State;
        var s = r.State != State.Registered ? r.State
            : cur <= State.Evaluated ? State.Assigned
            : cur < State.Documented ? cur + 1 : cur;
        AddState(t, r, s);
        return Out(true);
    }
});
app.MapPost("/api/ticket/Approve", (Ticket b) =>
{
    lock (gate)
    {
        var t = tickets.FirstOrDefault(t => t.Id == b.Id);
        if (t == null) return Results.NotFound();
        t.Approved = b.Approved;
        t.CheckApproved = b.CheckApproved;
        if (t.Approved && t.State.State == State.Registered)
            AddState(t, new StateTicket(), State.Evaluated);
        return Out(1);
    }
});
app.MapDelete("/api/ticket/{id}", (string id) =>
{
    lock (gate)
    {
        var t = tickets.FirstOrDefault(t => t.Id == id);
        if (t == null) return Results.NotFound();
        tickets.Remove(t);
        foreach (var f in t.Files) files.Remove(f.Id);
        return Out(true);
    }
});
app.MapGet("/api/file/{id}", (string id) =>
{
    lock (gate)
    {
        if (!files.TryGetValue(id, out var f)) return Results.NotFound();
        var ext = (f.Extension ?? "").TrimStart('.').ToLowerInvariant();
        var type = ext == "png" ? "image/png" : ext is "jpg" or "jpeg" ? "image/jpeg" : "application/octet-stream";
        return Results.Bytes(f.File, type);
    }
});

app.MapGet("/v1.0/me", (HttpRequest req) =>
{
    var h = req.Headers.Authorization.ToString();
    // Real Microsoft Graph `me` needs a valid OAuth access token in the Bearer header. Here the
    // token is matched without case against each seeded work account's "mail" value. A missing
    // header, a bare token, or a mail not in seed.json gives 401.
    var token = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : "";
    var a = seed.WorkAccounts.FirstOrDefault(a => string.Equals((string)a["mail"], token, StringComparison.OrdinalIgnoreCase));
    return token == "" || a == null ? Results.Unauthorized() : Results.Text(a.ToJsonString(), "application/json");
});

app.Run();

enum State { Registered, Evaluated, Assigned, InProgress, Done, Documented, Finish }
enum UserType { User, Customer, Supplier }

class Seed
{
    public List<Company> Companies { get; set; } = new();
    public List<Product> Products { get; set; } = new();
    public List<TicketType> TicketTypes { get; set; } = new();
    public List<JsonObject> WorkAccounts { get; set; } = new();
    public List<User> Customers { get; set; } = new();
}

class Company
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string SocialName { get; set; }
    public string Description { get; set; }
    public bool Active { get; set; }
}

class Product
{
    public string Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Color { get; set; }
    public bool Active { get; set; }
}

class TicketType
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Active { get; set; }
}

class User
{
    public string Id { get; set; }
    public string AppId { get; set; }
    public string IdCompany { get; set; }
    public string Name { get; set; }
    public string LastName { get; set; }
    public string SecondLastName { get; set; }
    public string ImageUrl { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public UserType UserType { get; set; }
    public string UserCharge { get; set; }
    public string NameCompany { get; set; }
    public string UserCreated { get; set; }
    public bool Active { get; set; }
}

class StateTicket
{
    public string Id { get; set; }
    public string IdUser { get; set; }
    public string IdTicket { get; set; }
    public State State { get; set; }
    public string Observation { get; set; }
    public DateTime DateCreated { get; set; }
}

class Attachment
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Extension { get; set; }
    public byte[] File { get; set; }
    public string FileUrl { get; set; }
}

class Ticket
{
    public string Id { get; set; }
    public string IdCustomer { get; set; }
    public Product Product { get; set; }
    public TicketType Type { get; set; }
    public string Number { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public bool Approved { get; set; }
    public bool CheckApproved { get; set; }
    public int Priority { get; set; }
    public decimal TotalHours { get; set; }
    public bool Active { get; set; }
    public DateTime DateCreated { get; set; }
    public StateTicket State { get; set; }
    public List<StateTicket> States { get; set; }
    public List<Attachment> Files { get; set; }
}
