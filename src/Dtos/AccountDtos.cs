/*
 * Request bodies for the account service. Every phone DTO derives from
 * SendPhoneSigninOrRegisterCodeDto and carries PhoneNumber; PhoneSigninOrRegisterDto adds Code and
 * PhoneRegisterDto adds Password. The two email DTOs carry only Email.
 */
namespace IxvoLio.Abp.Account.Dtos;

public class SendPhoneSigninOrRegisterCodeDto { public string PhoneNumber { get; set; } }
public class SendPhoneRegisterCodeDto : SendPhoneSigninOrRegisterCodeDto { }
public class SendPhoneSigninCodeDto : SendPhoneSigninOrRegisterCodeDto { }
public class SendPhoneResetPasswordCodeDto : SendPhoneSigninOrRegisterCodeDto { }
public class SendVerifyPhoneNumberCodeDto : SendPhoneSigninOrRegisterCodeDto { }
public class SendResetPhoneNumberCodeDto : SendPhoneSigninOrRegisterCodeDto { }
public class PhoneSigninOrRegisterDto : SendPhoneSigninOrRegisterCodeDto { public string Code { get; set; } }
public class PhoneRegisterDto : PhoneSigninOrRegisterDto { public string Password { get; set; } }
/// <summary>
/// Inherits Code and Password; here Password is the new password that ResetPasswordAsync sets.
/// </summary>
public class PhoneResetPasswordDto : PhoneRegisterDto { }
public class SendVerifyEmailCodeDto { public string Email { get; set; } }
public class SendResetEmailCodeDto : SendVerifyEmailCodeDto { }
