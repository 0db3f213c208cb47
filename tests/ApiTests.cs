/*
 * Drives the web app in memory through WebApplicationFactory and checks each route's status codes,
 * bodies and headers against the app's starting pokemon list. Each test builds its own factory and
 * client in the constructor and disposes the factory afterwards, so every test starts from the
 * same list and no test's changes reach another. The tests rely on that list holding ids 1 to 3,
 * with Charmander at 2, Squirtle as the only Water entry and no Grass entry.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

// Both programs' tests share the console (the app's logger, 002_part's output), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

// A fresh factory per test: the pokemon list lives in the app.
public class ApiTests : IDisposable
{
    /// <summary>
    /// The type argument only tells the factory which assembly's entry point to start.
    /// </summary>
    readonly WebApplicationFactory<Pokemon> factory = new();
    readonly HttpClient client;
    readonly PokemonInput bulbasaur = new("Bulbasaur", "Grass", 5);

    public ApiTests() => client = factory.CreateClient();

    public void Dispose() => factory.Dispose();

    /// <summary>
    /// Awaits the request and keeps just the status code, so an assert can compare codes in one
    /// line.
    /// </summary>
    static async Task<HttpStatusCode> Status(Task<HttpResponseMessage> response) => (await response).StatusCode;

    [Fact]
    public async Task Hello_Greets()
    {
        Assert.Equal("Привет, мир API!", await client.GetStringAsync("/hello"));
    }

    [Fact]
    public async Task GetById_ReturnsRecord_Or404()
    {
        Assert.Equal(new Pokemon(2, "Charmander", "Fire", 8), await client.GetFromJsonAsync<Pokemon>("/pokemons/2"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client.GetAsync("/pokemons/99")));
    }

    [Fact]
    public async Task ByType_IgnoresCase_Or404WhenNoneMatch()
    {
        var water = await client.GetFromJsonAsync<List<Pokemon>>("/pokemons/type/wATer");
        // The mixed-case "wATer" still matches, so the type filter ignores case; a type with no
        // matches gives 404 rather than an empty list.
        Assert.Equal(["Squirtle"], water!.Select(p => p.Name));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client.GetAsync("/pokemons/type/Grass")));
    }

    [Fact]
    public async Task Create_Returns201WithLocation_AndReusesIdOfDeletedHighest()
    {
        var response = await client.PostAsJsonAsync("/pokemons", bulbasaur);
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        // The highest starting id is 3, so the new entry gets 4; after deleting 4 and then 3, the
        // next create gets 3 again. New ids therefore follow the current highest id, not a running
        // counter.
        Assert.Equal("/pokemons/4", response.Headers.Location!.OriginalString);
        Assert.Equal(new Pokemon(4, "Bulbasaur", "Grass", 5), await client.GetFromJsonAsync<Pokemon>("/pokemons/4"));

        await client.DeleteAsync("/pokemons/4");
        await client.DeleteAsync("/pokemons/3");
        response = await client.PostAsJsonAsync("/pokemons", new PokemonInput("Abra", "Psychic", 5));
        Assert.Equal(HttpStatusCode.Created, response.StatusCode);
        Assert.Equal("/pokemons/3", response.Headers.Location!.OriginalString);
    }

    [Fact]
    public async Task Create_Invalid_Returns400WithEveryError()
    {
        // The name is too short, the level is out of range and the lowercase type is rejected. All
        // three errors come back together in name, level, type order, and the type message is
        // matched only by its start.
        var response = await client.PostAsJsonAsync("/pokemons", new PokemonInput("B", "grass", 101));
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var errors = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("errors");
        Assert.Collection(errors.EnumerateArray().Select(e => e.GetString()),
            e => Assert.Equal("Имя не может быть короче 2 символов", e),
            e => Assert.Equal("Уровень должен быть от 1 до 100", e),
            e => Assert.StartsWith("Тип должен быть одним из: Fire, Water, Grass", e));
    }

    [Fact]
    public async Task Replace_KeepsPlaceInList_UnknownIdIs404EvenWhenInvalid_InvalidBodyIs400()
    {
        var response = await client.PutAsJsonAsync("/pokemons/1", bulbasaur with { Type = "Water" });
        Assert.Equal(new Pokemon(1, "Bulbasaur", "Water", 5), await response.Content.ReadFromJsonAsync<Pokemon>());
        var water = await client.GetFromJsonAsync<List<Pokemon>>("/pokemons/type/Water");
        // Replacing id 1 keeps it in first place, so the Water filter lists 1 before 3 instead of
        // moving it to the end.
        Assert.Equal([1, 3], water!.Select(p => p.Id));

        var invalid = bulbasaur with { Name = "" };
        // The id is checked before the body: an unknown id with an empty name gives 404, and only
        // a known id reaches validation and gets 400.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client.PutAsJsonAsync("/pokemons/99", invalid)));
        Assert.Equal(HttpStatusCode.BadRequest, await Status(client.PutAsJsonAsync("/pokemons/1", invalid)));
    }

    [Fact]
    public async Task Delete_Returns204ThenIdIsGone_UnknownIs404()
    {
        Assert.Equal(HttpStatusCode.NoContent, await Status(client.DeleteAsync("/pokemons/2")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client.GetAsync("/pokemons/2")));
        // Deleting the same id a second time gives 404, not another 204.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client.DeleteAsync("/pokemons/2")));
    }

    [Fact]
    public async Task OpenApi_DescribesRoutesInDevelopment()
    {
        // The factory's host runs in Development by default, which is the environment in which the
        // app serves this document.
        var paths = (await client.GetFromJsonAsync<JsonElement>("/openapi/v1.json")).GetProperty("paths");
        foreach (var route in new[] { "/hello", "/pokemons", "/pokemons/{id}", "/pokemons/type/{type}" })
            Assert.True(paths.TryGetProperty(route, out _), route);
    }
}
