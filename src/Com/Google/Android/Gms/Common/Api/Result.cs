/*
 * Result exposes a Status, and ResultCallback<R> receives one such result through onResult.
 */
namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {
        Status getStatus();
    }

    public interface ResultCallback<R> where R : Result {
        void onResult(R result);
    }
}
