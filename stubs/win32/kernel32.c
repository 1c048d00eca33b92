/* Stand-in for the kernel32.dll named-pipe calls of AttachFec (CreateFileA, CreateEventA,
 * WriteFile, ReadFile, PeekNamedPipe, CloseHandle) under Mono. The pipe \\.\pipe\NAME is the Unix
 * SOCK_SEQPACKET socket of the same name in the abstract namespace, so each write is one message,
 * as on a message-mode pipe (an empty write sends nothing: a 0-byte message would read as the
 * end of the connection); a handle is the socket's descriptor. An event is an eventfd that a
 * finished read or write sets. Reads and writes finish at once; a message longer than the read
 * buffer is cut. Handles 0 and -1 are invalid, as on Windows. */
#include <errno.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/eventfd.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <sys/un.h>

typedef struct { uintptr_t Internal, InternalHigh; uint32_t Offset, OffsetHigh; intptr_t hEvent; } OVERLAPPED;

static int valid(intptr_t h)
{
    if (h > 0)
        return 1;
    errno = EBADF;
    return 0;
}

static void done(OVERLAPPED *ov, ssize_t count)
{
    uint64_t one = 1;
    if (!ov)
        return;
    ov->Internal = 0;
    ov->InternalHigh = count;
    if (ov->hEvent > 0 && write(ov->hEvent, &one, sizeof one) < 0)
        ov->Internal = errno;
}

intptr_t CreateFileA(const char *name, uint32_t access, uint32_t share, void *security,
                     uint32_t disposition, uint32_t flags, intptr_t template_file)
{
    struct sockaddr_un addr = { AF_UNIX };
    size_t len = strlen(name);
    int fd, err;
    if (len >= sizeof addr.sun_path) {
        errno = ENAMETOOLONG;
        return -1;
    }
    memcpy(addr.sun_path + 1, name, len);
    fd = socket(AF_UNIX, SOCK_SEQPACKET | SOCK_CLOEXEC, 0);
    if (fd < 0)
        return -1;
    if (connect(fd, (struct sockaddr *)&addr, offsetof(struct sockaddr_un, sun_path) + 1 + len) < 0) {
        err = errno;
        close(fd);
        errno = err;
        return -1;
    }
    return fd;
}

/* Unnamed events only: the name is not read. */
intptr_t CreateEventA(void *security, int32_t manual_reset, int32_t initial_state, const void *name)
{
    int fd = eventfd(initial_state ? 1 : 0, EFD_CLOEXEC | EFD_NONBLOCK);
    return fd < 0 ? 0 : fd;
}

int32_t WriteFile(intptr_t h, const char *buffer, uint32_t count, uint32_t *written, OVERLAPPED *ov)
{
    ssize_t n;
    if (written)
        *written = 0;
    if (!valid(h) || (n = count ? send(h, buffer, count, MSG_NOSIGNAL) : 0) < 0)
        return 0;
    if (written)
        *written = n;
    done(ov, n);
    return 1;
}

int32_t ReadFile(intptr_t h, char *buffer, uint32_t count, uint32_t *read, OVERLAPPED *ov)
{
    ssize_t n;
    if (read)
        *read = 0;
    if (!valid(h) || (n = recv(h, buffer, count, 0)) < 0)
        return 0;
    if (read)
        *read = n;
    done(ov, n);
    return 1;
}

int32_t PeekNamedPipe(intptr_t h, char *buffer, uint32_t size, uint32_t *read, uint32_t *avail, uint32_t *left)
{
    int total = 0;
    ssize_t n = 0, next;
    if (read)
        *read = 0;
    if (avail)
        *avail = 0;
    if (left)
        *left = 0;
    if (!valid(h) || ioctl(h, FIONREAD, &total) < 0)
        return 0;
    if (total > 0 && buffer && size && (n = recv(h, buffer, size, MSG_PEEK | MSG_DONTWAIT)) < 0)
        return 0;
    next = total > 0 ? recv(h, NULL, 0, MSG_PEEK | MSG_TRUNC | MSG_DONTWAIT) : 0;
    if (read)
        *read = n;
    if (avail)
        *avail = total;
    if (left && next > n)
        *left = next - n;
    return 1;
}

int32_t CloseHandle(intptr_t h)
{
    return valid(h) && close(h) == 0;
}
