/*
 * Wraps a call's result with an optional error message; the one-argument constructor sets success
 * directly, and the two-argument one derives it from the message.
 */
namespace VallaRen.Models {
  public class ApiResult<T> {
    public T Result { get; private set; }
    public string ErrorMessage { get; private set; }
    public bool Succeeded { get; private set; }
    public ApiResult(T result) {
      Result = result;
      Succeeded = true;
    }
    public ApiResult(T result, string errorMessage) {
      Result = result;
      ErrorMessage = errorMessage;
      Succeeded = string.IsNullOrWhiteSpace(errorMessage);
    }
  }
}
