/*
 * Stand-in for the camera's native driver libraries BtaEth, BtaP100, BtaUart, BtaUvc and BtaStream
 * (a device's driver, which cannot be had). Built once per library with -DBTA_LIB=0..4 into
 * libBtaEth.so, libBtaP100.so, libBtaUart.so, libBtaUvc.so, libBtaStream.so, linked -Bsymbolic so that each
 * library's calls to its own exports stay inside it (all five export the same names); the exports and struct
 * layouts follow the P/Invoke declarations of 001_TOFApiExtv3P100/src/JalveTia/ElneTro.cs
 * (see shared/bta-c-api.md).
 *
 * Each open handle simulates one camera plainly: a 160x120 synthetic scene (a wall at 3 m, a box in the
 * lower left, a ball swinging in the upper half, a dark patch in the upper right that is too dark to measure)
 * sent as the channels of the current frame mode at the frame rate of the register map, through the
 * frameArrivedEx callback and/or a frame queue read by BTAgetFrame. Integration time, frame rate, modulation
 * frequency and global offset live in the registers CommonRegister names for them (0x05, 0x0a, 0x09, 0xc1).
 * Grabbing writes the sent frames to a file that the BtaStream library plays back.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t BTA_Handle;
typedef int32_t BTA_Status;
enum { Ok = 0, InvalidParameter = -1, IllegalOperation = -2, TimeOut = -5, InvalidAddress = -10, NotConnected = -12,
       OutOfMemory = -17, InvalidFile = -25 };
enum { EvConnectionEstablished = 3, EvInformation = 8, EvGenericError = -1 };
enum { Distance = 1, Amplitude = 2, X = 4, Y = 8, Z = 16, Flags = 64, Phase0 = 128, Phase90 = 256, Phase180 = 512,
       Phase270 = 1024, Rgb565 = 4096, GrayScale = 32768 };
enum { UInt8 = 0x11, UInt16 = 0x12, UInt32 = 0x14, SInt16 = 0x22, FmtRgb565 = 0x42 };
enum { UnitLess = 0, Millimeter = 3 };
enum { RegIntegrationTime = 0x05, RegDeviceType = 0x06, RegFirmwareInfo = 0x08, RegModulationFrequency = 0x09,
       RegFrameRate = 0x0a, RegSerialLow = 0x0c, RegSerialHigh = 0x0d, RegFrameCounter = 0x0e, RegLedTemp = 0x1b,
       RegMainTemp = 0x1c, RegDistOffset0 = 0xc1, REGS = 0x1100 };
#define W 160
#define H 120

typedef struct { int32_t id; uint16_t xRes, yRes; int32_t dataFormat, unit; uint32_t integrationTime, modulationFrequency;
                 void *data; } BTA_Channel;
typedef struct { uint8_t firmwareVersionMinor, firmwareVersionMajor, firmwareVersionNonFunc; float mainTemp, ledTemp, genericTemp;
                 uint32_t frameCounter, timeStamp; BTA_Channel **channels; uint8_t channelsLen; } BTA_Frame;
typedef struct { int32_t deviceType; char *productOrderNumber; uint32_t serialNumber, firmwareVersionMajor, firmwareVersionMinor,
                 firmwareVersionNonFunc; uint8_t *deviceIpAddr; uint32_t deviceIpAddrLen; uint8_t *subnetMask; uint32_t subnetMaskLen;
                 uint16_t tcpControlPort, tcpDataPort; uint8_t *udpDataIpAddr; uint32_t udpDataIpAddrLen; uint16_t udpDataPort;
                 uint8_t *udpControlIpAddr; uint32_t udpControlIpAddrLen; uint16_t udpControlPort; } BTA_DeviceInfo;
typedef struct { int32_t target, flashId; uint32_t address; uint8_t *data; uint32_t dataLen; } BTA_FlashUpdateConfig;
typedef struct { char *filename; } BTA_GrabbingConfig;
typedef struct { const char *variableName; uint8_t pointer; } BTA_ConfigStructOrg;
typedef void (*FN_InfoEventEx)(BTA_Handle h, int32_t eventId, const char *msg);
typedef void (*FN_FrameArrivedEx)(BTA_Handle h, BTA_Frame *frame);
typedef void (*FN_ProgressReport)(BTA_Status status, uint8_t percentage);

/* the config: one pointer-sized slot per entry of configOrg, in that order */
typedef struct { uint8_t *udpDataIpAddr; uintptr_t udpDataIpAddrLen, udpDataPort;
                 uint8_t *udpControlOutIpAddr; uintptr_t udpControlOutIpAddrLen, udpControlOutPort;
                 uint8_t *tcpDeviceIpAddr; uintptr_t tcpDeviceIpAddrLen, tcpDataPort, tcpControlPort, frameMode;
                 FN_InfoEventEx infoEventEx; FN_FrameArrivedEx frameArrivedEx; uintptr_t frameQueueLength, frameQueueMode;
                 char *bltstreamFilename; } BTA_Config;
static BTA_ConfigStructOrg configOrg[] = {
  {"udpDataIpAddr", 1}, {"udpDataIpAddrLen", 0}, {"udpDataPort", 0}, {"udpControlOutIpAddr", 1}, {"udpControlOutIpAddrLen", 0},
  {"udpControlOutPort", 0}, {"tcpDeviceIpAddr", 1}, {"tcpDeviceIpAddrLen", 0}, {"tcpDataPort", 0}, {"tcpControlPort", 0},
  {"frameMode", 0}, {"infoEventEx", 0}, {"frameArrivedEx", 0}, {"frameQueueLength", 0}, {"frameQueueMode", 0},
  {"bltstreamFilename", 1} };

/* the device types each library serves (DeviceType in JalveTia.cs); the simulated camera is the first */
#if BTA_LIB == 0
static const uint16_t types[] = { 0xB320, 0x9BA6, 0x5032, 0xA9C1, 0x795C, 0x4859, 0xB510, 0x4762, 0x7502, 0x3DE4 };
#elif BTA_LIB == 1
static const uint16_t types[] = { 0xA3C4, 0x13AB };
#elif BTA_LIB == 2
static const uint16_t types[] = { 0x7A3D };
#elif BTA_LIB == 3
static const uint16_t types[] = { 0x5A2B };
#else
static const uint16_t types[] = { 0 };  /* BtaStream: plays the device type recorded in the file */
#endif
#define NTYPES (BTA_LIB == 4 ? 0 : sizeof(types) / sizeof(types[0]))
#define FIRMWARE (3 << 11 | 4 << 6 | 5)  /* 3.4.5 as FirmwareInfo holds it */
#define SERIAL 20417
#define STREAM_MAGIC 0x53415442  /* "BTAS" */

typedef struct {
  volatile int running;
  int used, frameMode, crc, qCap, qMode, qLen;
  uint32_t regs[REGS], nvm[REGS], frameCounter, deviceType;
  float keepAlive;
  FN_InfoEventEx info;
  FN_FrameArrivedEx arrived;
  BTA_Frame **queue;
  FILE *grab, *stream;
  uint8_t ip[3][16]; uint32_t ipLen[3]; uint16_t port[4];  /* device, udp data, udp control; tcp control, tcp data, udp data, udp control */
  struct timespec t0;
  pthread_t thread;
  pthread_mutex_t mx;
  pthread_cond_t cv;
} Dev;
static Dev devs[8];
static pthread_mutex_t devsMx = PTHREAD_MUTEX_INITIALIZER;

static Dev *dev(BTA_Handle h) { return h >= 1 && h <= 8 && devs[h - 1].used ? &devs[h - 1] : NULL; }

static void defaults(Dev *d, uint32_t *r) {
  memset(r, 0, REGS * sizeof(uint32_t));
  r[RegIntegrationTime] = 1000; r[RegModulationFrequency] = 2000; r[RegFrameRate] = 20; r[RegDistOffset0] = 0;
  r[RegDeviceType] = d->deviceType; r[RegFirmwareInfo] = FIRMWARE; r[RegSerialLow] = SERIAL & 0xffff; r[RegSerialHigh] = SERIAL >> 16;
  r[RegLedTemp] = 4120; r[RegMainTemp] = 3550;
}

static uint32_t micros(Dev *d) {
  struct timespec t;
  clock_gettime(CLOCK_MONOTONIC, &t);
  return (uint32_t)((t.tv_sec - d->t0.tv_sec) * 1000000 + (t.tv_nsec - d->t0.tv_nsec) / 1000);
}

/* ---- frames ---- */

static int fmtBytes(int fmt) { return fmt & 0xf; }

static BTA_Channel *newChannel(int32_t id, int32_t fmt, int32_t unit, uint16_t xRes, uint16_t yRes, uint32_t it, uint32_t mf) {
  BTA_Channel *c = calloc(1, sizeof *c);
  c->id = id; c->dataFormat = fmt; c->unit = unit; c->xRes = xRes; c->yRes = yRes; c->integrationTime = it; c->modulationFrequency = mf;
  c->data = calloc((size_t)xRes * yRes, fmtBytes(fmt));
  return c;
}

static BTA_Frame *newFrame(int channelsLen) {
  BTA_Frame *f = calloc(1, sizeof *f);
  f->channelsLen = channelsLen;
  f->channels = calloc(channelsLen, sizeof *f->channels);
  return f;
}

BTA_Status BTAfreeFrame(BTA_Frame **frame) {
  if (!frame || !*frame) return InvalidParameter;
  for (int i = 0; i < (*frame)->channelsLen; i++) { free((*frame)->channels[i]->data); free((*frame)->channels[i]); }
  free((*frame)->channels);
  free(*frame);
  *frame = NULL;
  return Ok;
}

BTA_Status BTAcloneFrame(BTA_Frame *src, BTA_Frame **dst) {
  if (!src || !dst) return InvalidParameter;
  BTA_Frame *f = newFrame(src->channelsLen);
  BTA_Channel **channels = f->channels;
  *f = *src;
  f->channels = channels;
  for (int i = 0; i < src->channelsLen; i++) {
    BTA_Channel *s = src->channels[i];
    f->channels[i] = newChannel(s->id, s->dataFormat, s->unit, s->xRes, s->yRes, s->integrationTime, s->modulationFrequency);
    memcpy(f->channels[i]->data, s->data, (size_t)s->xRes * s->yRes * fmtBytes(s->dataFormat));
  }
  *dst = f;
  return Ok;
}

/* channels of each FrameMode (CurrentConfig sends what DistAmp sends) */
static const int32_t modeChannels[9][6] = {
  { Distance, Amplitude }, { Distance, Amplitude }, { Distance, Amplitude, Flags }, { X, Y, Z }, { X, Y, Z, Amplitude },
  { Distance, Amplitude, Rgb565 }, { X, Y, Z, Amplitude, Flags }, { Phase0, Phase90, Phase180, Phase270 }, { GrayScale } };

static uint32_t noise(uint32_t *seed) { *seed = *seed * 1103515245u + 12345u; return (*seed >> 16) & 0x7fff; }

/* ray of pixel (x, y) through a pinhole with 90 degrees horizontal field of view; row 0 looks down (negative Y) */
static void makeScene(const uint32_t *r, uint32_t counter, BTA_Frame *f) {
  float f0 = W / 2.0f, it = (float)r[RegIntegrationTime], mf = r[RegModulationFrequency] * 10000.0f;
  float range = 149896229.0f / (mf / 1000.0f), offset = (int16_t)r[RegDistOffset0];
  float ballX = 700.0f * sinf(counter * 0.2f), ballY = 500, ballZ = 1800, ballR = 350;
  uint32_t seed = counter * 7919u + 1;
  for (int y = 0; y < H; y++)
    for (int x = 0; x < W; x++) {
      float tx = (x - (W - 1) / 2.0f) / f0, ty = (y - (H - 1) / 2.0f) / f0, len = sqrtf(1 + tx * tx + ty * ty);
      float z = 3000, refl = 1;        /* the wall */
      uint16_t rgb = 0x9cf3;
      if (tx * 3000 > 1500 && tx * 3000 < 2500 && ty * 3000 > 1200 && ty * 3000 < 2200) { refl = 0.04f; rgb = 0x0841; }
      if (tx * 1000 > -1500 && tx * 1000 < -500 && ty * 1000 > -1100 && ty * 1000 < -300) { z = 1000; refl = 0.8f; rgb = 0x07e0; }
      /* the ball: nearest intersection of the ray (tx, ty, 1) * t with the sphere */
      float b = tx * ballX + ty * ballY + ballZ, a = len * len;
      float disc = b * b - a * (ballX * ballX + ballY * ballY + ballZ * ballZ - ballR * ballR);
      if (disc > 0 && (b - sqrtf(disc)) / a < z) { z = (b - sqrtf(disc)) / a; refl = 1.2f; rgb = 0xf800; }
      float dist = z * len, amp = refl * 8e6f * it / (dist * dist) * (0.98f + noise(&seed) / 32767.0f * 0.04f);
      int valid = amp >= 100, saturated = amp >= 65535;
      float d = dist + offset + (noise(&seed) / 32767.0f - 0.5f) * 8;
      int i = y * W + x;
      for (int c = 0; c < f->channelsLen; c++) {
        void *p = f->channels[c]->data;
        float theta = 2 * (float)M_PI * dist / range - (float)M_PI, dx = amp * sinf(theta), dy = amp * cosf(theta);
        switch (f->channels[c]->id) {
          case Distance: ((uint16_t *)p)[i] = !valid ? 0 : saturated ? 65535 : (uint16_t)fmaxf(d, 2); break;
          case Amplitude: ((uint16_t *)p)[i] = (uint16_t)fminf(amp, 65535); break;
          case X: ((int16_t *)p)[i] = valid ? (int16_t)(tx * d / len) : 0; break;
          case Y: ((int16_t *)p)[i] = valid ? (int16_t)(ty * d / len) : 0; break;
          case Z: ((int16_t *)p)[i] = valid ? (int16_t)(d / len) : 0; break;
          case Flags: ((uint32_t *)p)[i] = (uint32_t)!valid | (uint32_t)saturated << 1; break;
          case Rgb565: ((uint16_t *)p)[i] = rgb; break;
          case GrayScale: ((uint8_t *)p)[i] = (uint8_t)fminf(amp / 16, 255); break;
          case Phase0: ((uint16_t *)p)[i] = (uint16_t)(16000 - dx / 2); break;
          case Phase180: ((uint16_t *)p)[i] = (uint16_t)(16000 + dx / 2); break;
          case Phase90: ((uint16_t *)p)[i] = (uint16_t)(16000 - dy / 2); break;
          case Phase270: ((uint16_t *)p)[i] = (uint16_t)(16000 + dy / 2); break;
        }
      }
    }
}

static BTA_Frame *synthesize(Dev *d) {
  const int32_t *ids = modeChannels[d->frameMode];
  int n = 0;
  while (n < 6 && ids[n]) n++;
  BTA_Frame *f = newFrame(n);
  const uint32_t *r = d->regs;
  for (int c = 0; c < n; c++) {
    int32_t id = ids[c];
    int32_t fmt = id == Flags ? UInt32 : id == Rgb565 ? FmtRgb565 : id == GrayScale ? UInt8 : (id == X || id == Y || id == Z) ? SInt16 : UInt16;
    int32_t unit = (id == Distance || id == X || id == Y || id == Z) ? Millimeter : UnitLess;
    f->channels[c] = newChannel(id, fmt, unit, W, H, r[RegIntegrationTime], r[RegModulationFrequency] * 10000);
  }
  f->firmwareVersionMajor = r[RegFirmwareInfo] >> 11; f->firmwareVersionMinor = (r[RegFirmwareInfo] >> 6) & 0x1f;
  f->firmwareVersionNonFunc = r[RegFirmwareInfo] & 0x3f;
  f->mainTemp = (int16_t)r[RegMainTemp] / 100.0f; f->ledTemp = (int16_t)r[RegLedTemp] / 100.0f; f->genericTemp = f->mainTemp;
  f->frameCounter = d->frameCounter;
  f->timeStamp = micros(d);
  makeScene(r, d->frameCounter, f);
  return f;
}

/* ---- serialization (the grab file is a header and then, per frame, its length and the serialized frame) ---- */

#define PUT(v) do { if (buf) memcpy(buf + n, &(v), sizeof(v)); n += sizeof(v); } while (0)
static uint32_t serialize(BTA_Frame *f, uint8_t *buf) {
  uint32_t n = 0;
  PUT(f->firmwareVersionMinor); PUT(f->firmwareVersionMajor); PUT(f->firmwareVersionNonFunc); PUT(f->mainTemp); PUT(f->ledTemp);
  PUT(f->genericTemp); PUT(f->frameCounter); PUT(f->timeStamp); PUT(f->channelsLen);
  for (int i = 0; i < f->channelsLen; i++) {
    BTA_Channel *c = f->channels[i];
    uint32_t len = (uint32_t)c->xRes * c->yRes * fmtBytes(c->dataFormat);
    PUT(c->id); PUT(c->xRes); PUT(c->yRes); PUT(c->dataFormat); PUT(c->unit); PUT(c->integrationTime); PUT(c->modulationFrequency);
    if (buf) memcpy(buf + n, c->data, len);
    n += len;
  }
  return n;
}

BTA_Status BTAgetSerializedFrameLen(BTA_Frame *f, uint32_t *len) {
  if (!f || !len) return InvalidParameter;
  *len = serialize(f, NULL);
  return Ok;
}

BTA_Status BTAserializeFrame(BTA_Frame *f, uint8_t *buf, uint32_t *len) {
  if (!f || !buf || !len || *len < serialize(f, NULL)) return InvalidParameter;
  *len = serialize(f, buf);
  return Ok;
}

#define GET(v) do { if (n + sizeof(v) > *len) goto bad; memcpy(&(v), buf + n, sizeof(v)); n += sizeof(v); } while (0)
BTA_Status BTAdeserializeFrame(BTA_Frame **frame, uint8_t *buf, uint32_t *len) {
  BTA_Frame h = {0}, *f = NULL;
  uint32_t n = 0;
  if (!frame || !buf || !len) return InvalidParameter;
  GET(h.firmwareVersionMinor); GET(h.firmwareVersionMajor); GET(h.firmwareVersionNonFunc); GET(h.mainTemp); GET(h.ledTemp);
  GET(h.genericTemp); GET(h.frameCounter); GET(h.timeStamp); GET(h.channelsLen);
  f = newFrame(h.channelsLen);
  h.channels = f->channels;
  *f = h;
  f->channelsLen = 0;  /* counts the channels read so far */
  for (int i = 0; i < h.channelsLen; i++) {
    BTA_Channel c;
    GET(c.id); GET(c.xRes); GET(c.yRes); GET(c.dataFormat); GET(c.unit); GET(c.integrationTime); GET(c.modulationFrequency);
    uint32_t size = (uint32_t)c.xRes * c.yRes * fmtBytes(c.dataFormat);
    if (n + size > *len) goto bad;
    f->channels[i] = newChannel(c.id, c.dataFormat, c.unit, c.xRes, c.yRes, c.integrationTime, c.modulationFrequency);
    memcpy(f->channels[i]->data, buf + n, size);
    f->channelsLen++;
    n += size;
  }
  *frame = f;
  *len = n;
  return Ok;
bad:
  if (f) BTAfreeFrame(&f);
  return InvalidFile;
}

/* next frame of a stream file, from its start again after the last */
static BTA_Frame *readStream(Dev *d) {
  BTA_Frame *f = NULL;
  uint32_t len;
  for (int tries = 0; tries < 2 && !f; tries++) {
    if (fread(&len, 4, 1, d->stream) == 1) {
      uint8_t *buf = malloc(len);
      if (buf && fread(buf, 1, len, d->stream) == len) BTAdeserializeFrame(&f, buf, &len);
      free(buf);
    } else {
      fseek(d->stream, 8, SEEK_SET);
    }
  }
  return f;
}

/* ---- the camera thread ---- */

static void *run(void *arg) {
  Dev *d = arg;
  BTA_Handle h = (BTA_Handle)(d - devs) + 1;
  uint32_t next = micros(d);
  while (d->running) {
    pthread_mutex_lock(&d->mx);
    uint32_t fps = d->regs[RegFrameRate];
    pthread_mutex_unlock(&d->mx);
    uint32_t period = fps ? 1000000 / fps : 100000;
    while (d->running && (int32_t)(next - micros(d)) > 0) usleep(2000);
    next += period;
    if ((int32_t)(micros(d) - next) > 0) next = micros(d);
    if (!d->running || !fps) continue;
    pthread_mutex_lock(&d->mx);
    BTA_Frame *f = d->stream ? readStream(d) : synthesize(d);
    if (f) {
      d->regs[RegFrameCounter] = ++d->frameCounter & 0xffff;
      if (d->grab) {
        uint32_t len = serialize(f, NULL);
        uint8_t *buf = malloc(len);
        serialize(f, buf);
        fwrite(&len, 4, 1, d->grab);
        fwrite(buf, 1, len, d->grab);
        free(buf);
      }
      if (d->qMode && d->qCap) {
        if (d->qLen == d->qCap && d->qMode == 1) {  /* DropOldest */
          BTAfreeFrame(&d->queue[0]);
          memmove(d->queue, d->queue + 1, --d->qLen * sizeof *d->queue);
        }
        if (d->qLen < d->qCap) BTAcloneFrame(f, &d->queue[d->qLen++]);  /* DropCurrent drops it when full */
        pthread_cond_broadcast(&d->cv);
      }
    }
    pthread_mutex_unlock(&d->mx);
    if (f && d->arrived) d->arrived(h, f);
    if (f) BTAfreeFrame(&f);
  }
  return NULL;
}

/* ---- the exported API ---- */

BTA_ConfigStructOrg *BTAgetConfigStructOrg(uint32_t *fieldCount, uint8_t *bytesPerField) {
  *fieldCount = sizeof configOrg / sizeof configOrg[0];
  *bytesPerField = sizeof(void *);
  return configOrg;
}

BTA_Status BTAgetVersion(uint32_t *maj, uint32_t *min, uint32_t *nonFun, char *buildDateTime, uint32_t buildDateTimeLen,
                         uint16_t *supportedDeviceTypes, uint32_t *supportedDeviceTypesLen) {
  *maj = 3; *min = 1; *nonFun = 2;
  if (buildDateTime && buildDateTimeLen) snprintf(buildDateTime, buildDateTimeLen, "%s %s", __DATE__, __TIME__);
  if (supportedDeviceTypes && supportedDeviceTypesLen) {
    uint32_t n = NTYPES < *supportedDeviceTypesLen ? NTYPES : *supportedDeviceTypesLen;
    memcpy(supportedDeviceTypes, types, n * sizeof(uint16_t));
    *supportedDeviceTypesLen = n;
  }
  return Ok;
}

BTA_Status BTAinitConfig(void *config) {
  if (!config) return InvalidParameter;
  memset(config, 0, sizeof(BTA_Config));
  return Ok;
}

static void keepIp(Dev *d, int i, const uint8_t *addr, uintptr_t len) {
  d->ipLen[i] = addr && (len == 4 || len == 16) ? (uint32_t)len : 0;
  if (d->ipLen[i]) memcpy(d->ip[i], addr, len);
}

BTA_Status BTAopen(void *config, BTA_Handle *handle) {
  BTA_Config *c = config;
  if (!c || !handle || c->frameMode > 8) return InvalidParameter;
  FILE *stream = NULL;
  uint32_t header[2] = {0};
  if (BTA_LIB == 4) {
    stream = c->bltstreamFilename ? fopen(c->bltstreamFilename, "rb") : NULL;
    if (!stream || fread(header, 4, 2, stream) != 2 || header[0] != STREAM_MAGIC) {
      if (stream) fclose(stream);
      if (c->infoEventEx) c->infoEventEx(0, EvGenericError, "BTAopen: cannot read the stream file");
      return InvalidFile;
    }
  }
  pthread_mutex_lock(&devsMx);
  int i = 0;
  while (i < 8 && devs[i].used) i++;
  if (i == 8) { pthread_mutex_unlock(&devsMx); if (stream) fclose(stream); return OutOfMemory; }
  Dev *d = &devs[i];
  memset(d, 0, sizeof *d);
  d->used = d->running = 1;
  pthread_mutex_unlock(&devsMx);
  pthread_mutex_init(&d->mx, NULL);
  pthread_cond_init(&d->cv, NULL);
  clock_gettime(CLOCK_MONOTONIC, &d->t0);
  d->stream = stream;
  d->deviceType = stream ? header[1] : types[0];
  defaults(d, d->regs);
  memcpy(d->nvm, d->regs, sizeof d->regs);
  d->frameMode = c->frameMode ? (int)c->frameMode : 1;
  d->info = c->infoEventEx;
  d->arrived = c->frameArrivedEx;
  d->qMode = (int)c->frameQueueMode;
  d->qCap = (int)c->frameQueueLength;
  d->queue = calloc(d->qCap ? d->qCap : 1, sizeof *d->queue);
  keepIp(d, 0, c->tcpDeviceIpAddr ? c->tcpDeviceIpAddr : c->udpControlOutIpAddr,
         c->tcpDeviceIpAddr ? c->tcpDeviceIpAddrLen : c->udpControlOutIpAddrLen);
  keepIp(d, 1, c->udpDataIpAddr, c->udpDataIpAddrLen);
  keepIp(d, 2, c->udpControlOutIpAddr, c->udpControlOutIpAddrLen);
  d->port[0] = (uint16_t)c->tcpControlPort; d->port[1] = (uint16_t)c->tcpDataPort;
  d->port[2] = (uint16_t)c->udpDataPort; d->port[3] = (uint16_t)c->udpControlOutPort;
  *handle = (BTA_Handle)i + 1;
  if (d->info) d->info(*handle, EvConnectionEstablished, "BTAopen: connected to the simulated camera");
  pthread_create(&d->thread, NULL, run, d);
  return Ok;
}

BTA_Status BTAclose(BTA_Handle *handle) {
  Dev *d = handle ? dev(*handle) : NULL;
  if (!d) return InvalidParameter;
  d->running = 0;
  pthread_join(d->thread, NULL);
  pthread_mutex_lock(&d->mx);
  while (d->qLen) BTAfreeFrame(&d->queue[--d->qLen]);
  free(d->queue);
  if (d->grab) fclose(d->grab);
  if (d->stream) fclose(d->stream);
  d->grab = d->stream = NULL;
  d->used = 0;
  pthread_cond_broadcast(&d->cv);
  pthread_mutex_unlock(&d->mx);
  *handle = 0;
  return Ok;
}

static uint8_t *dupBytes(const void *src, uint32_t len) {
  uint8_t *p = len ? malloc(len) : NULL;
  if (p) memcpy(p, src, len);
  return p;
}

BTA_Status BTAgetDeviceInfo(BTA_Handle h, BTA_DeviceInfo **info) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  if (!info) return InvalidParameter;
  static const uint8_t mask[4] = { 255, 255, 255, 0 };
  static const char *pon[] = { "BtaEth stand-in 160x120", "BtaP100 stand-in 160x120", "BtaUart stand-in 160x120",
                               "BtaUvc stand-in 160x120", "BtaStream stand-in" };
  BTA_DeviceInfo *i = calloc(1, sizeof *i);
  pthread_mutex_lock(&d->mx);
  i->deviceType = (int32_t)d->deviceType;
  i->productOrderNumber = strdup(pon[BTA_LIB]);
  i->serialNumber = d->regs[RegSerialHigh] << 16 | d->regs[RegSerialLow];
  i->firmwareVersionMajor = d->regs[RegFirmwareInfo] >> 11;
  i->firmwareVersionMinor = (d->regs[RegFirmwareInfo] >> 6) & 0x1f;
  i->firmwareVersionNonFunc = d->regs[RegFirmwareInfo] & 0x3f;
  i->deviceIpAddr = dupBytes(d->ip[0], i->deviceIpAddrLen = d->ipLen[0]);
  i->subnetMask = dupBytes(mask, i->subnetMaskLen = d->ipLen[0] == 4 ? 4 : 0);
  i->udpDataIpAddr = dupBytes(d->ip[1], i->udpDataIpAddrLen = d->ipLen[1]);
  i->udpControlIpAddr = dupBytes(d->ip[2], i->udpControlIpAddrLen = d->ipLen[2]);
  i->tcpControlPort = d->port[0]; i->tcpDataPort = d->port[1]; i->udpDataPort = d->port[2]; i->udpControlPort = d->port[3];
  pthread_mutex_unlock(&d->mx);
  *info = i;
  return Ok;
}

BTA_Status BTAfreeDeviceInfo(BTA_DeviceInfo *i) {
  if (!i) return InvalidParameter;
  free(i->productOrderNumber); free(i->deviceIpAddr); free(i->subnetMask); free(i->udpDataIpAddr); free(i->udpControlIpAddr);
  free(i);
  return Ok;
}

uint8_t BTAisRunning(BTA_Handle h) { Dev *d = dev(h); return d && d->running; }
uint8_t BTAisConnected(BTA_Handle h) { return dev(h) != NULL; }

BTA_Status BTAsetKeepAliveMsgInterval(BTA_Handle h, float seconds) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  if (seconds < 0) return InvalidParameter;
  d->keepAlive = seconds;
  return Ok;
}

BTA_Status BTAsetControlCrcEnabled(BTA_Handle h, uint8_t enabled) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  d->crc = enabled;
  return Ok;
}

BTA_Status BTAsetFrameMode(BTA_Handle h, int32_t frameMode) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  if (frameMode < 0 || frameMode > 8) return InvalidParameter;
  if (d->stream) return IllegalOperation;
  pthread_mutex_lock(&d->mx);
  if (frameMode) d->frameMode = frameMode;
  pthread_mutex_unlock(&d->mx);
  return Ok;
}

BTA_Status BTAreadRegister(BTA_Handle h, uint32_t address, uint32_t *data, uint32_t *count) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  uint32_t n = count ? *count : 1;
  if (n > REGS || address > REGS - n) return InvalidAddress;
  if (!data) return InvalidParameter;
  pthread_mutex_lock(&d->mx);
  memcpy(data, d->regs + address, n * sizeof(uint32_t));
  pthread_mutex_unlock(&d->mx);
  if (count) *count = n;
  return Ok;
}

BTA_Status BTAwriteRegister(BTA_Handle h, uint32_t address, uint32_t *data, uint32_t *count) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  uint32_t n = count ? *count : 1;
  if (n > REGS || address > REGS - n) return InvalidAddress;
  if (!data) return InvalidParameter;
  pthread_mutex_lock(&d->mx);
  memcpy(d->regs + address, data, n * sizeof(uint32_t));
  pthread_mutex_unlock(&d->mx);
  if (count) *count = n;
  return Ok;
}

static BTA_Status readReg(BTA_Handle h, uint32_t address, uint32_t *value) { uint32_t n = 1; return BTAreadRegister(h, address, value, &n); }
static BTA_Status writeReg(BTA_Handle h, uint32_t address, uint32_t value) { uint32_t n = 1; return BTAwriteRegister(h, address, &value, &n); }

BTA_Status BTAgetIntegrationTime(BTA_Handle h, uint32_t *us) { return readReg(h, RegIntegrationTime, us); }
BTA_Status BTAsetIntegrationTime(BTA_Handle h, uint32_t us) {
  return us < 1 || us > 0xffff ? InvalidParameter : writeReg(h, RegIntegrationTime, us);
}

BTA_Status BTAgetFrameRate(BTA_Handle h, float *fps) {
  uint32_t v = 0;
  BTA_Status s = readReg(h, RegFrameRate, &v);
  *fps = (float)v;
  return s;
}
BTA_Status BTAsetFrameRate(BTA_Handle h, float fps) {
  return fps < 0 || fps > 1000 ? InvalidParameter : writeReg(h, RegFrameRate, (uint32_t)lroundf(fps));
}

BTA_Status BTAgetModulationFrequency(BTA_Handle h, uint32_t *hz) {
  uint32_t v = 0;
  BTA_Status s = readReg(h, RegModulationFrequency, &v);
  *hz = v * 10000;  /* the register counts 10 kHz */
  return s;
}
BTA_Status BTAsetModulationFrequency(BTA_Handle h, uint32_t hz) {
  return hz < 10000 || hz / 10000 > 0xffff ? InvalidParameter : writeReg(h, RegModulationFrequency, (hz + 5000) / 10000);
}

BTA_Status BTAgetGlobalOffset(BTA_Handle h, float *mm) {
  uint32_t v = 0;
  BTA_Status s = readReg(h, RegDistOffset0, &v);
  *mm = (int16_t)v;
  return s;
}
BTA_Status BTAsetGlobalOffset(BTA_Handle h, float mm) {
  return mm < -32768 || mm > 32767 ? InvalidParameter : writeReg(h, RegDistOffset0, (uint16_t)(int16_t)lroundf(mm));
}

/* reset reloads the register map saved in NVM, as a restarted camera does */
BTA_Status BTAsendReset(BTA_Handle h) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  pthread_mutex_lock(&d->mx);
  memcpy(d->regs, d->nvm, sizeof d->regs);
  d->frameCounter = 0;
  pthread_mutex_unlock(&d->mx);
  return Ok;
}

BTA_Status BTAwriteCurrentConfigToNvm(BTA_Handle h) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  pthread_mutex_lock(&d->mx);
  memcpy(d->nvm, d->regs, sizeof d->regs);
  pthread_mutex_unlock(&d->mx);
  return Ok;
}

BTA_Status BTArestoreDefaultConfig(BTA_Handle h) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  pthread_mutex_lock(&d->mx);
  defaults(d, d->regs);
  memcpy(d->nvm, d->regs, sizeof d->regs);
  pthread_mutex_unlock(&d->mx);
  return Ok;
}

/* "writes" the image in ten parts, reporting the progress after each */
static BTA_Status flash(FN_ProgressReport cb) {
  for (int part = 0; part <= 10; part++) {
    if (part) usleep(20000);
    if (cb) cb(Ok, (uint8_t)(part * 10));
  }
  return Ok;
}

BTA_Status BTAflashUpdate(BTA_Handle h, BTA_FlashUpdateConfig *cfg, FN_ProgressReport cb) {
  if (!dev(h)) return NotConnected;
  if (!cfg || !cfg->data || !cfg->dataLen) return InvalidParameter;
  return flash(cb);
}

BTA_Status BTAfirmwareUpdate(BTA_Handle h, const char *filename, FN_ProgressReport cb) {
  if (!dev(h)) return NotConnected;
  FILE *file = filename ? fopen(filename, "rb") : NULL;
  if (!file) return InvalidFile;
  fseek(file, 0, SEEK_END);
  long len = ftell(file);
  fclose(file);
  return len > 0 ? flash(cb) : InvalidFile;
}

BTA_Status BTAgetFrame(BTA_Handle h, BTA_Frame **frame, uint32_t timeoutMs) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  if (!frame) return InvalidParameter;
  struct timespec until;
  clock_gettime(CLOCK_REALTIME, &until);
  until.tv_sec += timeoutMs / 1000;
  until.tv_nsec += (timeoutMs % 1000) * 1000000L;
  if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
  pthread_mutex_lock(&d->mx);
  while (d->used && !d->qLen && pthread_cond_timedwait(&d->cv, &d->mx, &until) == 0) ;
  BTA_Status s = !d->used ? NotConnected : d->qLen ? Ok : TimeOut;
  if (s == Ok) {
    *frame = d->queue[0];
    memmove(d->queue, d->queue + 1, --d->qLen * sizeof *d->queue);
  }
  pthread_mutex_unlock(&d->mx);
  return s;
}

BTA_Status BTAinitGrabbingConfig(BTA_GrabbingConfig *cfg) {
  if (!cfg) return InvalidParameter;
  cfg->filename = NULL;
  return Ok;
}

/* cfg == NULL stops grabbing */
BTA_Status BTAstartGrabbing(BTA_Handle h, BTA_GrabbingConfig *cfg) {
  Dev *d = dev(h);
  if (!d) return NotConnected;
  if (cfg && !cfg->filename) return InvalidParameter;
  FILE *file = cfg ? fopen(cfg->filename, "wb") : NULL;
  if (cfg && !file) {
    if (d->info) d->info(h, EvGenericError, "BTAstartGrabbing: cannot create the file");
    return InvalidFile;
  }
  uint32_t header[2] = { STREAM_MAGIC, d->deviceType };
  if (file) fwrite(header, 4, 2, file);
  pthread_mutex_lock(&d->mx);
  if (d->grab) fclose(d->grab);
  d->grab = file;
  pthread_mutex_unlock(&d->mx);
  if (d->info) d->info(h, EvInformation, file ? "grabbing started" : "grabbing stopped");
  return Ok;
}
