/*
 * Sends six-digit one-time codes by SMS or email and checks them before phone registration, phone
 * sign-in-or-register and password reset, all through Identity's UserManager. Each code lives in
 * the shared memory cache for five minutes, under a key made of the purpose name followed by the
 * phone number or email. A correct check removes the code, so each code works once. Callers must
 * first request a code with the same purpose and address, then call the matching action. Identity
 * failures become a UserFriendlyException carrying the joined error descriptions.
 */
using IxvoLio.Abp.Account.Dtos;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Caching.Memory;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Emailing;
using Volo.Abp.Identity;
using Volo.Abp.Sms;

namespace IxvoLio.Abp.Account;

public interface IAccountAppService
{
    Task<IdentityUserDto> SigninOrRegisterAsync(PhoneSigninOrRegisterDto input);
    Task SendPhoneSigninOrRegisterCodeAsync(SendPhoneSigninOrRegisterCodeDto input);
    Task<IdentityUserDto> RegisterAsync(PhoneRegisterDto input);
    Task ResetPasswordAsync(PhoneResetPasswordDto input);
    Task SendPhoneRegisterCodeAsync(SendPhoneRegisterCodeDto input);
    Task SendPhoneSigninCodeAsync(SendPhoneSigninCodeDto input);
    Task SendPhoneResetPasswordCodeAsync(SendPhoneResetPasswordCodeDto input);
    Task SetNormalizedUserNameAsync(Guid id, string name);
    Task SendVerifyEmailCodeAsync(SendVerifyEmailCodeDto input);
    Task SendResetEmailCodeAsync(SendResetEmailCodeDto input);
    Task SendVerifyPhoneNumberCodeAsync(SendVerifyPhoneNumberCodeDto input);
    Task SendResetPhoneNumberCodeAsync(SendResetPhoneNumberCodeDto input);
}

/// <summary>
/// Transient, so nothing persists on the instance; codes survive between requests because
/// AddMemoryCache registers IMemoryCache as a singleton.
/// </summary>
public class AccountAppService(UserManager<IdentityUser> userManager, IMemoryCache cache, ISmsSender smsSender, IEmailSender emailSender)
    : IAccountAppService, ITransientDependency
{
    /// <summary>
    /// The purpose prefixes the cache key, so a Register code cannot pass the Signin check:
    /// "Register" plus "+15550100" gives "Register+15550100".
    /// </summary>
    public Task SendPhoneRegisterCodeAsync(SendPhoneRegisterCodeDto input) => SendCodeAsync("Register", input.PhoneNumber, smsSender.SendAsync);
    public Task SendPhoneSigninOrRegisterCodeAsync(SendPhoneSigninOrRegisterCodeDto input) => SendCodeAsync("SigninOrRegister", input.PhoneNumber, smsSender.SendAsync);
    public Task SendPhoneSigninCodeAsync(SendPhoneSigninCodeDto input) => SendCodeAsync("Signin", input.PhoneNumber, smsSender.SendAsync);
    public Task SendPhoneResetPasswordCodeAsync(SendPhoneResetPasswordCodeDto input) => SendCodeAsync("ResetPassword", input.PhoneNumber, smsSender.SendAsync);
    public Task SendVerifyPhoneNumberCodeAsync(SendVerifyPhoneNumberCodeDto input) => SendCodeAsync("VerifyPhoneNumber", input.PhoneNumber, smsSender.SendAsync);
    public Task SendResetPhoneNumberCodeAsync(SendResetPhoneNumberCodeDto input) => SendCodeAsync("ResetPhoneNumber", input.PhoneNumber, smsSender.SendAsync);
    public Task SendVerifyEmailCodeAsync(SendVerifyEmailCodeDto input) => SendCodeAsync("VerifyEmail", input.Email, emailSender.SendAsync);
    public Task SendResetEmailCodeAsync(SendResetEmailCodeDto input) => SendCodeAsync("ResetEmail", input.Email, emailSender.SendAsync);

    /// <summary>
    /// The code is consumed before the user is created, so if creation fails, for example on a
    /// taken name or a weak password, a new code must be sent.
    /// </summary>
    public Task<IdentityUserDto> RegisterAsync(PhoneRegisterDto input)
    {
        CheckCode("Register", input.PhoneNumber, input.Code);
        return CreateUserAsync(input.PhoneNumber, input.Password);
    }

    /// <summary>
    /// A known number returns the existing user unchanged; an unknown one creates a user with no
    /// password.
    /// </summary>
    public async Task<IdentityUserDto> SigninOrRegisterAsync(PhoneSigninOrRegisterDto input)
    {
        CheckCode("SigninOrRegister", input.PhoneNumber, input.Code);
        var user = FindByPhoneNumber(input.PhoneNumber);
        return user == null ? await CreateUserAsync(input.PhoneNumber, null) : ToDto(user);
    }

    /// <summary>
    /// The reset token is generated and spent at once, so the SMS code is the only proof asked for.
    /// An unknown number gives a null user, which UserManager rejects with ArgumentNullException
    /// after the code is already gone.
    /// </summary>
    public async Task ResetPasswordAsync(PhoneResetPasswordDto input)
    {
        CheckCode("ResetPassword", input.PhoneNumber, input.Code);
        var user = FindByPhoneNumber(input.PhoneNumber);
        Check(await userManager.ResetPasswordAsync(user, await userManager.GeneratePasswordResetTokenAsync(user), input.Password));
    }

    public async Task SetNormalizedUserNameAsync(Guid id, string name) =>
        Check(await userManager.SetUserNameAsync(await userManager.FindByIdAsync(id.ToString()), name));

    /// <summary>
    /// cache.Set returns the stored string, so the same value is cached and sent. GetRandom's upper
    /// bound is exclusive, giving 100000 to 999999, always six digits. A second send for the same
    /// key overwrites the old code and restarts the five minutes.
    /// </summary>
    private Task SendCodeAsync(string purpose, string to, Func<string, string, Task> send) =>
        send(to, cache.Set(purpose + to, RandomHelper.GetRandom(100000, 1000000).ToString(), TimeSpan.FromMinutes(5)));

    private void CheckCode(string purpose, string to, string code)
    {
        // A wrong guess leaves the stored code in place, so it stays valid until it expires or a
        // correct check removes it.
        if (!cache.TryGetValue(purpose + to, out string kept) || kept != code)
            throw new UserFriendlyException("Wrong or expired code.");
        cache.Remove(purpose + to);
    }

    private async Task<IdentityUserDto> CreateUserAsync(string phoneNumber, string password)
    {
        // The user name is the phone number itself, and the number counts as confirmed because the
        // code was already checked.
        var user = new IdentityUser(phoneNumber) { PhoneNumber = phoneNumber, PhoneNumberConfirmed = true };
        Check(await (password == null ? userManager.CreateAsync(user) : userManager.CreateAsync(user, password)));
        return ToDto(user);
    }

    /// <summary>
    /// If several users share a number, the first one the query yields is used.
    /// </summary>
    private IdentityUser FindByPhoneNumber(string phoneNumber) => userManager.Users.FirstOrDefault(u => u.PhoneNumber == phoneNumber);

    /// <summary>
    /// IdentityUser's constructor fills Id with a new Guid string, so Guid.Parse succeeds for users
    /// created here.
    /// </summary>
    private static IdentityUserDto ToDto(IdentityUser user) => new() { Id = Guid.Parse(user.Id), UserName = user.UserName, PhoneNumber = user.PhoneNumber };

    private static void Check(IdentityResult result)
    {
        if (!result.Succeeded)
            throw new UserFriendlyException(string.Join(" ", result.Errors.Select(e => e.Description)));
    }
}
