/*
 * Holds the product identifier and the public half of an RSA key pair in PKCS#1 PEM form. A public
 * key is enough to check signed registration keys but not to sign new ones.
 */
namespace BusinessBook;

public static class RegistrationConfig
{
    public const string ProductId = "BB";
    /// <summary>
    /// The "\n" joins keep the PEM line breaks between header, base64 body and footer.
    /// </summary>
    public const string PublicKeyPem =
        "-----BEGIN RSA PUBLIC KEY-----\n" +
        "MIIBCgKCAQEA4JmAKH86otTaUt1l5xNtbLYYWfpxVhx/priDoknjQq9zm6yw1Egz\n" +
        "lu6c43fNJfX36Wj1pHfZAMuUWAO+sCsg4rvnriFBGcldPQfsCFKsEsl4Ls6B8zqw\n" +
        "7hPDpQnigo3UR97/IlTTWyV/RryMX2xxb666i0w1xhB1hIFg/iK9v9WUeE4IkIlJ\n" +
        "EVVXlbI2pRQDzB9GmWJwiBf80reJbajT6t3VdgYiZQC6CUg2mNklHk4SFMpsAiVw\n" +
        "9/+zllqNvnhdoOKy9ypm7H9k3aGejIzR2w3F6AQ+EQT0ErkAFoMVhVqcE/dBP0v2\n" +
        "nDtaNF3UOyiffq/mmnoR6EGbcVwca/3OrQIDAQAB\n" +
        "-----END RSA PUBLIC KEY-----";
}
