// Stand-ins for the ABP packages not served here, with only what src/ calls; the sender logs instead of sending.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Emailing;
using Volo.Abp.Modularity;
using Volo.Abp.Sms;

namespace Volo.Abp.AspNetCore.Mvc { [ApiController] public abstract class AbpController : Controller { } }

namespace Volo.Abp.Identity { public class IdentityUserDto { public Guid Id { get; set; } public string UserName { get; set; } public string PhoneNumber { get; set; } } }

namespace Volo.Abp.Account
{
    public class AbpAccountApplicationContractsModule : AbpModule { }
    /// <summary>
    /// Empty body, unlike the ABP account HTTP API module, which configures services.
    /// </summary>
    public class AbpAccountHttpApiModule : AbpModule { }
}

namespace Volo.Abp.Account.Localization { public class AccountResource { } }

namespace Localization.Resources.AbpUi { public class AbpUiResource { } }

namespace Volo.Abp.Localization
{
    public class AbpLocalizationOptions { public LocalizationResourceDictionary Resources { get; } = new(); }
    public class LocalizationResourceDictionary : Dictionary<Type, BaseTypeList> { public BaseTypeList Get<TResource>() => this.GetOrAdd(typeof(TResource), () => new()); }
    public class BaseTypeList : List<Type> { public void AddBaseTypes(params Type[] types) => this.AddIfNotContains(types); }
}

namespace Volo.Abp.Sms { public interface ISmsSender { Task SendAsync(string phoneNumber, string text); } }

namespace Volo.Abp.Emailing { public interface IEmailSender { Task SendAsync(string to, string text); } }

namespace Volo.Abp
{
    [ExposeServices(typeof(ISmsSender), typeof(IEmailSender))]
    public class LoggingSender(ILogger<LoggingSender> logger) : ISmsSender, IEmailSender, ITransientDependency
    {
        /// <summary>
        /// ABP's ISmsSender takes an SmsMessage and its IEmailSender also takes a subject and body;
        /// this single method serves both with just a recipient and text.
        /// </summary>
        public Task SendAsync(string to, string text) { logger.LogWarning("To {To}: {Text}", to, text); return Task.CompletedTask; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpMvcBuilderExtensions
    {
        public static IMvcBuilder AddApplicationPartIfNotExists(this IMvcBuilder builder, Assembly assembly) =>
            builder.PartManager.ApplicationParts.Any(p => p.Name == assembly.GetName().Name) ? builder : builder.AddApplicationPart(assembly);
    }
}
