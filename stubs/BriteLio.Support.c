/* Stand-in for BriteLio.Support.dll, the maker's native library, which can't be had here.
 * GetPrintReceiverPhone asks the order API at apiUrl over HTTP (libcurl) for an order's
 * receiver phone and returns the answer's body, or "" when the API refuses. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <curl/curl.h>

struct body
{
    char *data;
    size_t size;
};

static size_t append(char *ptr, size_t size, size_t nmemb, void *userdata)
{
    struct body *b = userdata;
    size_t n = size * nmemb;
    char *data = realloc(b->data, b->size + n + 1);
    if (!data)
        return 0;
    memcpy(data + b->size, ptr, n);
    b->data = data;
    b->size += n;
    data[b->size] = 0;
    return n;
}

/* The runtime frees the returned string, so it comes from malloc. */
char *GetPrintReceiverPhone(const char *apiUrl, const char *secret, const char *orderSn, const char *maskReceiverPhone)
{
    struct body b = { calloc(1, 1), 0 };
    CURL *curl = curl_easy_init();
    char *s = curl_easy_escape(curl, secret, 0);
    char *o = curl_easy_escape(curl, orderSn, 0);
    char *m = curl_easy_escape(curl, maskReceiverPhone, 0);
    size_t len = strlen(apiUrl) + strlen(s) + strlen(o) + strlen(m) + 64;
    char *url = malloc(len);

    snprintf(url, len, "%s?secret=%s&orderSn=%s&maskReceiverPhone=%s", apiUrl, s, o, m);
    curl_easy_setopt(curl, CURLOPT_URL, url);
    curl_easy_setopt(curl, CURLOPT_FAILONERROR, 1L);
    curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, append);
    curl_easy_setopt(curl, CURLOPT_WRITEDATA, &b);
    if (curl_easy_perform(curl) != CURLE_OK)
        b.data[b.size = 0] = 0;

    curl_free(s);
    curl_free(o);
    curl_free(m);
    free(url);
    curl_easy_cleanup(curl);
    return b.data;
}
