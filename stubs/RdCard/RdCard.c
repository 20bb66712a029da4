/* Stand-in for the ID card reader and its vendor library RdCard.dll, built by calvinia.csproj as
   libRdCard.so. The reader on its port is the file named by the environment variable RDCARD_PORT:
   a reader with a card holds the card's data, an empty one has no card on it. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define SUCCESS 62171 /* 操作成功 */
#define TIMEOUT 2 /* 接受数据超时 */
#define CONNECT_ERROR -6 /* 设备连接错误 */
#define SAVE_ERROR -8 /* 文件储存失败 */

/* pCOM's first byte is the command: 'A' opens the port, 'C' finds the card, 'D' reads it into
   card.txt in the working directory. The other arguments are the port settings, unused here. */
int UCommand1(unsigned char *pCOM, int *parg0, int *parg1, intptr_t *parg2)
{
    const char *name = getenv("RDCARD_PORT");
    FILE *port = name ? fopen(name, "rb") : NULL, *card;
    int c, result = TIMEOUT;
    (void)parg0; (void)parg1; (void)parg2;
    if (port == NULL)
        return CONNECT_ERROR;
    switch (*pCOM) {
    case 'A':
        result = SUCCESS;
        break;
    case 'C':
        result = fgetc(port) == EOF ? TIMEOUT : SUCCESS;
        break;
    case 'D':
        card = fopen("card.txt", "wb");
        if (card == NULL) {
            result = SAVE_ERROR;
            break;
        }
        while ((c = fgetc(port)) != EOF)
            fputc(c, card);
        result = fclose(card) == 0 ? SUCCESS : SAVE_ERROR;
        break;
    }
    fclose(port);
    return result;
}
