// Serves a minimal HTTP API over an in-memory Pokemon list that is seeded at startup and lost on
// restart. Every endpoint locks the list itself before reading or changing it, so concurrent
// requests don't interleave. POST and PUT reject bad bodies through ValidatePokemonInput with a
// 400 that lists every message.
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddOpenApi();

var app = builder.Build();

var pokemons = new List<Pokemon>
{
    new Pokemon(1, "Pikachu", "Electric", 12),
    new Pokemon(2, "Charmander", "Fire", 8),
    new Pokemon(3, "Squirtle", "Water", 10)
};

if (app.Environment.IsDevelopment())
{
    app.MapOpenApi();
}

app.MapGet("/hello", () => "Привет, мир API!");

app.MapGet("/pokemons/{id}", (int id) =>
{
    lock (pokemons)
    {
        var pokemon = pokemons.FirstOrDefault(p => p.Id == id);
        return pokemon is null ? Results.NotFound() : Results.Ok(pokemon);
    }
});

app.MapGet("/pokemons/type/{type}", (string type) =>
{
    List<Pokemon> result;
    // The matches are copied into a new list inside the lock, so the count check and the response
    // use that copy.
    lock (pokemons)
        result = pokemons
            .Where(p => p.Type.Equals(type, StringComparison.OrdinalIgnoreCase))
            .ToList();

    // An unknown type gives 404 rather than an empty array.
    return result.Count == 0 ? Results.NotFound() : Results.Ok(result);
});

app.MapPost("/pokemons", (PokemonInput input) =>
{
    var errors = ValidatePokemonInput(input);
    if (errors.Count > 0)
        return Results.BadRequest(new { Errors = errors });

    lock (pokemons)
    {
        // The new id is the max id plus one, not the count plus one. With ids 1, 2, 3, deleting 2
        // makes the next id 4, while deleting 3 makes the next id reuse 3.
        var newId = (pokemons.Count == 0 ? 0 : pokemons.Max(p => p.Id)) + 1;
        var pokemon = new Pokemon(newId, input.Name, input.Type, input.Level);
        pokemons.Add(pokemon);
        return Results.Created($"/pokemons/{newId}", pokemon);
    }
});

app.MapPut("/pokemons/{id}", (int id, PokemonInput input) =>
{
    lock (pokemons)
    {
        var existing = pokemons.FirstOrDefault(p => p.Id == id);
        // The lookup runs before validation, so an unknown id with an invalid body answers 404,
        // not 400.
        if (existing is null) return Results.NotFound();

        var errors = ValidatePokemonInput(input);
        if (errors.Count > 0)
            return Results.BadRequest(new { Errors = errors });

        var updated = new Pokemon(id, input.Name, input.Type, input.Level);
        // The item is replaced at its index, so its position in the list stays the same.
        pokemons[pokemons.IndexOf(existing)] = updated;
        return Results.Ok(updated);
    }
});

app.MapDelete("/pokemons/{id}", (int id) =>
{
    lock (pokemons)
    {
        var pokemon = pokemons.FirstOrDefault(p => p.Id == id);
        if (pokemon is null) return Results.NotFound();
        pokemons.Remove(pokemon);
        return Results.NoContent();
    }
});

app.Run();

// Every failing rule is collected rather than stopping at the first. Type must match a listed name
// exactly, case included, while the type search route ignores case.
static List<string> ValidatePokemonInput(PokemonInput input)
{
    var errors = new List<string>();
    if (string.IsNullOrWhiteSpace(input.Name) || input.Name.Length < 2)
        errors.Add("Имя не может быть короче 2 символов");
    if (input.Level <= 0 || input.Level > 100)
        errors.Add("Уровень должен быть от 1 до 100");
    string[] validTypes = { "Fire", "Water", "Grass", "Electric", "Psychic", "Normal", "Flying", "Poison" };
    if (!validTypes.Contains(input.Type))
        errors.Add($"Тип должен быть одним из: {string.Join(", ", validTypes)}");
    return errors;
}

public record Pokemon(int Id, string Name, string Type, int Level);

public record PokemonInput(string Name, string Type, int Level);
