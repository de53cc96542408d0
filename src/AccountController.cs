/*
 * Exposes phone and email account operations as HTTP endpoints under api/account. Every action
 * hands its input unchanged to the injected IAccountAppService and returns that service's result
 * or task. Checks, code sending and user changes all happen in the service, so this class holds no
 * logic of its own and no state beyond that service reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Volo.Abp;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.Identity;

namespace IxvoLio.Abp.Account;

/// <summary>
/// The area and the class route together prefix each action route, so phone/register is served at
/// api/account/phone/register.
/// </summary>
[RemoteService(true, Name = "Account")]
[Area("account")]
[Route("api/account")]
public class AccountController : AbpController
{
    /// <summary>
    /// This is set once from dependency injection, and every action delegates to it.
    /// </summary>
    private IAccountAppService AccountAppService { get; }

    public AccountController(IAccountAppService accountAppService)
    {
        AccountAppService = accountAppService;
    }

    [HttpPost]
    [Route("phone/signin-or-register")]
    public virtual Task<IdentityUserDto> SigninOrRegisterAsync(Dtos.PhoneSigninOrRegisterDto input)
    {
        // The service's task is returned without awaiting, so the caller's await observes its
        // result or exception.
        return AccountAppService.SigninOrRegisterAsync(input);
    }

    [HttpPost]
    [Route("phone/send-signin-or-register-code")]
    public virtual Task SendPhoneSigninOrRegisterCodeAsync(Dtos.SendPhoneSigninOrRegisterCodeDto input)
    {
        return AccountAppService.SendPhoneSigninOrRegisterCodeAsync(input);
    }

    [HttpPost]
    [Route("phone/register")]
    public async Task<IdentityUserDto> RegisterAsync(Dtos.PhoneRegisterDto input)
    {
        return await AccountAppService.RegisterAsync(input).ConfigureAwait(false);
    }

    /// <summary>
    /// This is the only action that uses PUT; every other route here expects POST.
    /// </summary>
    [HttpPut]
    [Route("phone/reset-password")]
    public virtual async Task ResetPasswordAsync(Dtos.PhoneResetPasswordDto input)
    {
        await AccountAppService.ResetPasswordAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("phone/send-register-code")]
    public virtual async Task SendPhoneRegisterCodeAsync(Dtos.SendPhoneRegisterCodeDto input)
    {
        await AccountAppService.SendPhoneRegisterCodeAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("phone/send-signin-code")]
    public virtual async Task SendPhoneSigninCodeAsync(Dtos.SendPhoneSigninCodeDto input)
    {
        await AccountAppService.SendPhoneSigninCodeAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("phone/send-password-reset-code")]
    public virtual async Task SendPhoneResetPasswordCodeAsync(Dtos.SendPhoneResetPasswordCodeDto input)
    {
        await AccountAppService.SendPhoneResetPasswordCodeAsync(input).ConfigureAwait(false);
    }



    /// <summary>
    /// id and name are plain parameters rather than a DTO. Model binding therefore takes them from
    /// route, query or form values, not from a JSON body.
    /// </summary>
    [HttpPost]
    [Route("set-normalized-userName")]
    public virtual async Task SetNormalizedUserNameAsync(Guid id, string name)
    {
        await AccountAppService.SetNormalizedUserNameAsync(id, name).ConfigureAwait(false);
    }

    /// <summary>
    /// The email and phone-number code actions below follow the same pattern: one DTO in, one
    /// awaited service call, and no return value.
    /// </summary>
    [HttpPost]
    [Route("send-verify-email-code")]
    public virtual async Task SendVerifyEmailCodeAsync(Dtos.SendVerifyEmailCodeDto input)
    {
        await AccountAppService.SendVerifyEmailCodeAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("send-reset-email-code")]
    public virtual async Task SendResetEmailCodeAsync(Dtos.SendResetEmailCodeDto input)
    {
        await AccountAppService.SendResetEmailCodeAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("send-verify-phoneNumber-code")]
    public virtual async Task SendVerifyPhoneNumberCodeAsync(Dtos.SendVerifyPhoneNumberCodeDto input)
    {
        await AccountAppService.SendVerifyPhoneNumberCodeAsync(input).ConfigureAwait(false);
    }

    [HttpPost]
    [Route("send-reset-phoneNumber-code")]
    public virtual async Task SendResetPhoneNumberCodeAsync(Dtos.SendResetPhoneNumberCodeDto input)
    {
        await AccountAppService.SendResetPhoneNumberCodeAsync(input).ConfigureAwait(false);
    }
}
