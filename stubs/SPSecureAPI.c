/*
 * Stand-in for the IC-card device library SPSecureAPI (a card and its reader), so that the
 * transfer client can sign without a card. Build: gcc -shared -fPIC -o libSPSecureAPI.so SPSecureAPI.c
 * next to the main program, where DllImport("SPSecureAPI.dll") finds it under Mono.
 *
 * The card is the environment: SPC_PIN is its PIN and SPC_CERT_NO its certificate number; with
 * SPC_PIN unset no card is in the reader, which the PIN check reports. The digest is SHA-1 of the
 * input, and the signature is SHA-1 of the certificate number followed by the digest: computed
 * from the input, but no real SM2 signature. Only the functions the client reaches are here
 * (SpcGetErrMsg is not among them: its AnsiBStr return can't be marshalled under Mono).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SPC_OK 0u
#define SPC_ERR_NO_CARD 0x0B000001u
#define SPC_ERR_PIN 0x0B000002u
#define SPC_ERR_BUFFER 0x0B000003u

static void sha1(const unsigned char *data, size_t len, unsigned char out[20])
{
    uint32_t h[5] = { 0x67452301, 0xEFCDAB89, 0x98BADCFE, 0x10325476, 0xC3D2E1F0 };
    size_t total = ((len + 8) / 64 + 1) * 64;
    unsigned char *msg = calloc(total, 1);
    memcpy(msg, data, len);
    msg[len] = 0x80;
    for (int i = 0; i < 8; i++)
        msg[total - 1 - i] = (unsigned char)(((uint64_t)len * 8) >> (8 * i));
    for (size_t off = 0; off < total; off += 64) {
        uint32_t w[80], a = h[0], b = h[1], c = h[2], d = h[3], e = h[4];
        for (int i = 0; i < 16; i++)
            w[i] = (uint32_t)msg[off + 4 * i] << 24 | (uint32_t)msg[off + 4 * i + 1] << 16 | (uint32_t)msg[off + 4 * i + 2] << 8 | msg[off + 4 * i + 3];
        for (int i = 16; i < 80; i++) {
            uint32_t x = w[i - 3] ^ w[i - 8] ^ w[i - 14] ^ w[i - 16];
            w[i] = x << 1 | x >> 31;
        }
        for (int i = 0; i < 80; i++) {
            uint32_t f, k;
            if (i < 20) { f = (b & c) | (~b & d); k = 0x5A827999; }
            else if (i < 40) { f = b ^ c ^ d; k = 0x6ED9EBA1; }
            else if (i < 60) { f = (b & c) | (b & d) | (c & d); k = 0x8F1BBCDC; }
            else { f = b ^ c ^ d; k = 0xCA62C1D6; }
            uint32_t t = (a << 5 | a >> 27) + f + e + k + w[i];
            e = d; d = c; c = b << 30 | b >> 2; b = a; a = t;
        }
        h[0] += a; h[1] += b; h[2] += c; h[3] += d; h[4] += e;
    }
    free(msg);
    for (int i = 0; i < 20; i++)
        out[i] = (unsigned char)(h[i / 4] >> (24 - 8 * (i % 4)));
}

static uint32_t put(const unsigned char *data, uint32_t len, unsigned char *out, uint32_t *outLen)
{
    if (*outLen < len)
        return SPC_ERR_BUFFER;
    memcpy(out, data, len);
    *outLen = len;
    return SPC_OK;
}

uint32_t SpcInitEnvEx(void)
{
    return SPC_OK;
}

uint32_t SpcClearEnv(void)
{
    return SPC_OK;
}

uint32_t SpcVerifyPIN(const unsigned char *pin, uint32_t pinLen)
{
    const char *cardPin = getenv("SPC_PIN");
    if (!cardPin)
        return SPC_ERR_NO_CARD;
    return strlen(cardPin) == pinLen && memcmp(cardPin, pin, pinLen) == 0 ? SPC_OK : SPC_ERR_PIN;
}

uint32_t SpcGetCertNo(unsigned char *certNo, uint32_t *certNoLen)
{
    const char *no = getenv("SPC_CERT_NO");
    if (!getenv("SPC_PIN") || !no)
        return SPC_ERR_NO_CARD;
    return put((const unsigned char *)no, (uint32_t)strlen(no), certNo, certNoLen);
}

uint32_t SpcSHA1Digest(const unsigned char *in, uint32_t inLen, unsigned char *out, uint32_t *outLen)
{
    unsigned char digest[20];
    sha1(in, inLen, digest);
    return put(digest, 20, out, outLen);
}

uint32_t SpcSignDataNoHash(const unsigned char *in, uint32_t inLen, unsigned char *out, uint32_t *outLen)
{
    const char *no = getenv("SPC_CERT_NO");
    unsigned char signature[20];
    if (!getenv("SPC_PIN") || !no)
        return SPC_ERR_NO_CARD;
    size_t noLen = strlen(no);
    unsigned char *buf = malloc(noLen + inLen + 1);
    memcpy(buf, no, noLen);
    memcpy(buf + noLen, in, inLen);
    sha1(buf, noLen + inLen, signature);
    free(buf);
    return put(signature, 20, out, outLen);
}

uint32_t SpcEncodePEM(const unsigned char *in, uint32_t inLen, unsigned char *out, uint32_t *outLen)
{
    static const char table[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    uint32_t need = (inLen + 2) / 3 * 4, n = 0;
    if (*outLen < need)
        return SPC_ERR_BUFFER;
    for (uint32_t i = 0; i < inLen; i += 3) {
        uint32_t v = (uint32_t)in[i] << 16 | (i + 1 < inLen ? (uint32_t)in[i + 1] << 8 : 0) | (i + 2 < inLen ? in[i + 2] : 0);
        out[n++] = table[v >> 18 & 63];
        out[n++] = table[v >> 12 & 63];
        out[n++] = i + 1 < inLen ? table[v >> 6 & 63] : '=';
        out[n++] = i + 2 < inLen ? table[v & 63] : '=';
    }
    *outLen = n;
    return SPC_OK;
}
