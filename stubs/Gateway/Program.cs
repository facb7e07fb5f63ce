// Stand-in for the REST gateway and the sign-in service that the app calls (see Routes.cs and SignIn.cs):
// an ASP.NET Core app on 127.0.0.1 whose address comes from --urls, else COBALT_GATEWAY_URL, else
// http://127.0.0.1:5080. Gateway routes answer 401 without a bearer token that SignIn issued.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Gateway
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var url = builder.Configuration["urls"] ?? Environment.GetEnvironmentVariable("COBALT_GATEWAY_URL") ?? "http://127.0.0.1:5080";
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);

            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var signIn = new SignIn();
            var app = builder.Build();

            app.Use(async (context, next) =>
            {
                try
                {
                    await next();
                }
                catch (ApiException ex)
                {
                    await Error(ex.StatusCode, ex.Message).ExecuteAsync(context);
                }
                catch (JsonException ex)
                {
                    await Error(StatusCodes.Status400BadRequest, ex.Message).ExecuteAsync(context);
                }
                catch (Exception ex)
                {
                    await Error(StatusCodes.Status500InternalServerError, ex.Message).ExecuteAsync(context);
                }
            });
            app.Use(async (context, next) =>
            {
                var authorization = context.Request.Headers.Authorization.ToString();
                if (!context.Request.Path.StartsWithSegments(SignIn.PATH)
                    && !(authorization.StartsWith("Bearer ") && signIn.IsIssued(authorization.Substring("Bearer ".Length))))
                {
                    await Error(StatusCodes.Status401Unauthorized, "A bearer token issued by the sign-in service is required").ExecuteAsync(context);
                    return;
                }
                await next();
            });

            signIn.Map(app);
            Routes.Map(app, store);
            app.MapFallback((HttpRequest request) => Error(StatusCodes.Status404NotFound, $"No route {request.Method} {request.Path}"));

            Console.WriteLine($"Gateway stand-in listening on {url} (sign-in service at {url.TrimEnd('/')}{SignIn.PATH}); {store.Summary}");
            app.Run();
        }

        /// <summary>
        /// Writes the value as Json.NET does with default settings (PascalCase, nulls written).
        /// </summary>
        public static IResult Json(object value, int statusCode = StatusCodes.Status200OK)
            => Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, statusCode);

        /// <summary>
        /// The error body the SDK reads back as ExceptionInfo.
        /// </summary>
        public static IResult Error(int statusCode, string message)
            => Json(new { Message = message, StatusCode = statusCode }, statusCode);

        /// <summary>
        /// Reads a Json.NET body; an empty body gives a new T.
        /// </summary>
        public static async Task<T> Body<T>(HttpRequest request) where T : new()
        {
            using var reader = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync()) ?? new T();
        }
    }

    public class ApiException : Exception
    {
        public int StatusCode { get; }

        public ApiException(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
