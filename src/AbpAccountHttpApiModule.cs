/*
 * Registers an ABP module that brings in the account contracts and the framework's account HTTP
 * API module. It adds this assembly's controllers to MVC and lets account texts fall back to the
 * shared UI resource.
 */
using Localization.Resources.AbpUi;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Account;
using Volo.Abp.Account.Localization;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;

namespace IxvoLio.Abp.Account;

/// <summary>
/// The framework module is written with its namespace because this class has the same simple name.
/// </summary>
[DependsOn(
    typeof(AbpAccountApplicationContractsModule),
    typeof(Volo.Abp.Account.AbpAccountHttpApiModule)
    )]
public class AbpAccountHttpApiModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        PreConfigure<IMvcBuilder>(mvcBuilder =>
        {
            // This runs in pre-configure so the MVC builder knows about this assembly's
            // controllers before MVC is built.
            mvcBuilder.AddApplicationPartIfNotExists(typeof(AbpAccountHttpApiModule).Assembly);
        });
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpLocalizationOptions>(options =>
        {
            // Keys missing from AccountResource are looked up in AbpUiResource.
            options.Resources
                .Get<AccountResource>()
                .AddBaseTypes(
                    typeof(AbpUiResource)
                );
        });
    }
}
