using Android.Hardware.Biometrics;
using Android.Security.Keystore;
using Java.Security;
using Javax.Crypto;

namespace Lorredex.Consumer.Mobile.View.Droid.Helper
{
    /// <summary>
    /// Builds the CryptoObject that AndroidFingerprintManager hands to BiometricPrompt: an AES
    /// cipher whose key lives in the Android keystore and may only be used after the user has
    /// authenticated. The key is created on first use, so a device without a secure lock screen
    /// fails in BuildCryptoObject, not when the activity starts.
    /// </summary>
    public class CryptoObjectHelper
    {
        const string KeyName = "Lorredex.Consumer.Mobile.BiometricKey";
        const string KeyStoreName = "AndroidKeyStore";
        const string Transformation = KeyProperties.KeyAlgorithmAes + "/" + KeyProperties.BlockModeCbc + "/" + KeyProperties.EncryptionPaddingPkcs7;

        private readonly KeyStore keyStore;

        public CryptoObjectHelper()
        {
            keyStore = KeyStore.GetInstance(KeyStoreName);
            keyStore.Load(null);
        }

        public BiometricPrompt.CryptoObject BuildCryptoObject()
        {
            return new BiometricPrompt.CryptoObject(CreateCipher(true));
        }

        /// <summary>
        /// A key invalidated by a change of the enrolled biometrics is deleted and made again once.
        /// </summary>
        private Cipher CreateCipher(bool retry)
        {
            var cipher = Cipher.GetInstance(Transformation);
            try
            {
                cipher.Init(CipherMode.EncryptMode, GetKey());
            }
            catch (KeyPermanentlyInvalidatedException) when (retry)
            {
                keyStore.DeleteEntry(KeyName);
                return CreateCipher(false);
            }

            return cipher;
        }

        private IKey GetKey()
        {
            if (!keyStore.IsKeyEntry(KeyName))
            {
                var keyGenerator = KeyGenerator.GetInstance(KeyProperties.KeyAlgorithmAes, KeyStoreName);
                keyGenerator.Init(new KeyGenParameterSpec.Builder(KeyName, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt)
                    .SetBlockModes(KeyProperties.BlockModeCbc)
                    .SetEncryptionPaddings(KeyProperties.EncryptionPaddingPkcs7)
                    .SetUserAuthenticationRequired(true)
                    .Build());
                keyGenerator.GenerateKey();
            }

            return keyStore.GetKey(KeyName, null);
        }
    }
}
