/*
 * Starts an ABP web host, maps controllers, and keeps ASP.NET Core Identity users in an in-memory
 * EF Core database, so every restart begins with no users.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddApplication<IxvoLio.Abp.Account.AbpAccountHttpApiModule>();
// Hands the MVC builder to any actions that modules pre-configured for IMvcBuilder.
builder.Services.ExecutePreConfiguredActions(builder.Services.AddControllers());
builder.Services.AddDataProtection();
builder.Services.AddMemoryCache();
builder.Services.AddDbContext<IdentityDbContext>(o => o.UseInMemoryDatabase("Identity"));
// Default token providers are what lets ResetPasswordAsync generate its password reset token.
builder.Services.AddIdentityCore<IdentityUser>().AddEntityFrameworkStores<IdentityDbContext>().AddDefaultTokenProviders();
var app = builder.Build();
app.MapControllers();
app.Run();
