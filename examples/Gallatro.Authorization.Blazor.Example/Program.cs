/*
 * Hosts the Razor components of App with antiforgery and answers authorization checks from
 * SettingsAuthorizationService, a singleton that reads configuration.
 */
using Gallatro.Authorization.Blazor.Example;
using Gallatro.Authorization.Services;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorComponents();
builder.Services.AddSingleton<IGallatroAuthorizationService, SettingsAuthorizationService>();

var app = builder.Build();
app.UseAntiforgery();
app.MapRazorComponents<App>();
app.Run();
